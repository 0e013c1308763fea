#!/usr/bin/env bash
# Installs and starts what the project needs on a fresh Debian machine; run as root. It can be run twice.
set -euo pipefail
cd "$(dirname "$0")"

if ! command -v mono >/dev/null || ! command -v mariadb >/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete mariadb-server
fi

# The template engine compiles with csc.exe from Mono's runtime folder; Debian's Mono has mcs.exe there.
# csc.exe is a script that joins mcs's standard error to its standard output, as the engine reads the two
# streams on two threads into one buffer and loses or mangles error lines. An old link to mcs.exe is
# removed first: writing through it would overwrite mcs.exe.
runtime=/usr/lib/mono/4.5
if [ -L "$runtime/csc.exe" ]; then rm "$runtime/csc.exe"; fi
if [ ! -e "$runtime/csc.exe" ]; then
  printf '#!/bin/sh\nexec mono %s/mcs.exe "$@" 2>&1\n' "$runtime" > "$runtime/csc.exe"
  chmod +x "$runtime/csc.exe"
fi

service mariadb start
for i in $(seq 30); do mariadb -e 'select 1' >/dev/null 2>&1 && break; sleep 1; done

mariadb <<'SQL'
CREATE DATABASE IF NOT EXISTS generator;
CREATE DATABASE IF NOT EXISTS gensample;
CREATE USER IF NOT EXISTS 'generator'@'localhost' IDENTIFIED BY 'generator';
CREATE USER IF NOT EXISTS 'generator'@'127.0.0.1' IDENTIFIED BY 'generator';
GRANT ALL PRIVILEGES ON generator.* TO 'generator'@'localhost', 'generator'@'127.0.0.1';
GRANT ALL PRIVILEGES ON gensample.* TO 'generator'@'localhost', 'generator'@'127.0.0.1';
SQL
mariadb generator < GeneratorCore/sql/schema.sql
mariadb gensample < GeneratorCore/example/sample.sql
