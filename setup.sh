#!/usr/bin/env bash
# Installs and starts what the project needs on a fresh Debian machine; run as root. It can be run twice.
set -euo pipefail
cd "$(dirname "$0")"

if ! command -v mono >/dev/null || ! command -v mariadb >/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete mariadb-server
fi

# The template engine compiles with csc.exe from Mono's runtime folder; Debian's Mono has mcs.exe there.
runtime=/usr/lib/mono/4.5
[ -e "$runtime/csc.exe" ] || ln -s "$runtime/mcs.exe" "$runtime/csc.exe"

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
