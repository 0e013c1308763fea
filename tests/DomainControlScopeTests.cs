/*
 * Tests domain control scopes against a ScopeProbe table in the generator database. The
 * constructor runs before each test, because xUnit builds a new instance per test. It creates the
 * table and its insert procedure if they are missing and then empties the table. Write inserts a
 * row through the procedure inside its own DbConnectionScope, so it takes part in whatever domain
 * scope surrounds it. Count goes through Database.Scalar on a separate connection, and each test
 * calls it only after all its scopes are disposed, so it sees only what was committed.
 */
using System;
using System.Data.Common;
using Dortalix.ContextData;
using Dortalix.DatabaseAccess;
using Dortalix.DatabaseAccess.Connection;
using Dortalix.DatabaseAccess.Factory;
using Dortalix.Domain.Control;
using Dortalix.Transaction;
using Xunit;

namespace Tests
{
    public class DomainControlScopeTests
    {
        public DomainControlScopeTests()
        {
            // The trailing DELETE makes every test start from zero rows, so the exact counts
            // asserted below hold whatever earlier tests left behind.
            Database.Scalar("CREATE TABLE IF NOT EXISTS ScopeProbe (ScopeProbeId INT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(50) NOT NULL);"
                + "CREATE OR REPLACE PROCEDURE up_Add_ScopeProbe(INOUT ScopeProbeId INT, IN Name VARCHAR(50)) BEGIN "
                + "INSERT INTO ScopeProbe (Name) VALUES (Name); SET ScopeProbeId = LAST_INSERT_ID(); END;"
                + "DELETE FROM ScopeProbe;");
        }

        private static int Write(string name)
        {
            using (new DbConnectionScope())
            using (DbCommand command = DbUtility.CreateCommandParameter(DefaultDatabaseFactory.Instance, "up_Add_ScopeProbe"))
            {
                // ScopeProbeId is an INOUT parameter: -1 goes in and the procedure overwrites it
                // with LAST_INSERT_ID(), which is read back as the new row's id.
                DbUtility.SetParameterValue(command, "ScopeProbeId", -1);
                DbUtility.SetParameterValue(command, "Name", name);
                DbUtility.ExecuteNonQuery(command);
                return (int)DbUtility.GetParameterValue(command, "ScopeProbeId");
            }
        }

        private static long Count(string name)
        {
            // COUNT(*) comes back from MySQL as a 64-bit value, hence the cast to long and the
            // long-typed expectations in the tests.
            return (long)Database.Scalar("SELECT COUNT(*) FROM ScopeProbe WHERE Name = '" + name + "'");
        }

        [Fact]
        public void CompleteCommitsAndDisposeAloneRollsBack()
        {
            // Two "kept" rows are written and Complete is called, so both rows must survive
            // disposal.
            using (var scope = new DomainControlScope())
            {
                Assert.True(Write("kept") > 0);
                Write("kept");
                scope.Complete();
            }
            // Complete is never called here, so disposal must roll back the "dropped" row.
            using (var scope = new DomainControlScope())
            {
                Write("dropped");
            }

            Assert.Equal(2, Count("kept"));
            Assert.Equal(0, Count("dropped"));
        }

        [Fact]
        public void NestedScopeJoinsOuterUnlessItRequiresNewOrSuppresses()
        {
            // The outer scope never completes. The default inner scope joins it, so its own
            // Complete cannot save "joined". RequiresNew commits on its own, and Suppress writes
            // outside any transaction, so its row persists even without Complete.
            using (var outer = new DomainControlScope())
            {
                Write("outer");
                using (var inner = new DomainControlScope())
                {
                    Write("joined");
                    inner.Complete();
                }
                using (var inner = new DomainControlScope(DomainControlScopeOption.RequiresNew))
                {
                    Write("new");
                    inner.Complete();
                }
                using (var inner = new DomainControlScope(DomainControlScopeOption.Suppress))
                {
                    Write("suppressed");
                }
            }

            Assert.Equal(0, Count("outer"));
            Assert.Equal(0, Count("joined"));
            Assert.Equal(1, Count("new"));
            Assert.Equal(1, Count("suppressed"));
        }

        [Fact]
        public void RegisterPicksTheSharedKey()
        {
            Guid supplied = Guid.NewGuid();
            // Resets the shared key so the first registration below starts from an empty key,
            // whatever earlier code in the process left there.
            ProcessContext.SetSharedRequestKey(Guid.Empty);

            DomainControlManager.RegisterDomainControlScope(new DomainControlOptions(), supplied);
            Assert.Equal(supplied, ProcessContext.SharedRequestKey);

            DomainControlManager.RegisterDomainControlScope(new DomainControlOptions(), Guid.Empty);
            Assert.Equal(supplied, ProcessContext.SharedRequestKey);

            Guid other = Guid.NewGuid();
            // A second, different non-empty key while one is already shared yields a third key,
            // equal to neither the shared nor the offered one.
            DomainControlManager.RegisterDomainControlScope(new DomainControlOptions(), other);
            Guid replaced = ProcessContext.SharedRequestKey;
            Assert.NotEqual(supplied, replaced);
            Assert.NotEqual(other, replaced);

            DomainControlManager.RegisterDomainControlScopeFinalised(replaced);
            DomainControlManager.RegisterDomainControlScopeFinalised(supplied);
            DomainControlManager.RegisterDomainControlScopeFinalised(supplied);
        }

        /// <summary>
        /// The cast 99 is not a defined option; the last case expects it to map to Suppress on both
        /// the transaction and the connection side.
        /// </summary>
        [Theory]
        [InlineData(DomainControlScopeOption.Ambient, TransactionScopeOption.Ambient, DbConnectionScopeOption.Ambient)]
        [InlineData(DomainControlScopeOption.RequiresNew, TransactionScopeOption.RequiresNew, DbConnectionScopeOption.RequiresNew)]
        [InlineData(DomainControlScopeOption.Suppress, TransactionScopeOption.Suppress, DbConnectionScopeOption.Suppress)]
        [InlineData((DomainControlScopeOption)99, TransactionScopeOption.Suppress, DbConnectionScopeOption.Suppress)]
        public void OptionsMapOntoBothScopes(DomainControlScopeOption option, TransactionScopeOption transaction, DbConnectionScopeOption connection)
        {
            var options = new DomainControlOptions(option);

            Assert.Equal(transaction, options.TransactionOptions.TransactionScopeOption);
            Assert.Equal(connection, options.DbConnectionOptions.DbConnectionScopeOption);
        }
    }
}
