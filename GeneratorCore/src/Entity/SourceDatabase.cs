#region Using
using System;
using System.Collections.Generic;
using System.Data.Common;

using Dortalix.DatabaseAccess;
using Dortalix.DatabaseAccess.Connection;
using Dortalix.DatabaseAccess.Factory;
#endregion

namespace GeneratorCore.Entity
{
    /// <summary>
    /// A database whose schema is read, merged and saved, with its tables.
    /// </summary>
    [Serializable()]
    public class SourceDatabase
    {
        #region Private Fields

        /// <summary>
        /// -1 marks a database not yet stored; DataSaveAll inserts it while the id is below 1.
        /// </summary>
        private int _SourceDatabaseId = -1;
        private int _ProjectId = -1;
        private string _DatabaseName = "";
        private Project _Project;
        private List<SourceTable> _SourceTables;
        /// <summary>
        /// The highest entity id registered, so that new tables are numbered on from it.
        /// </summary>
        private int _SupportMaxEntityId = 0;

        #endregion
        #region Public Properties

        public int SourceDatabaseId
        {
            get { return _SourceDatabaseId; }
            set
            {
                if (_SourceDatabaseId == value) return;

                _SourceDatabaseId = value;
            }
        }

        public int ProjectId
        {
            get { return _ProjectId; }
            set
            {
                if (_ProjectId == value) return;

                _ProjectId = value;
            }
        }

        public string DatabaseName
        {
            get { return _DatabaseName; }
            set
            {
                if (_DatabaseName == value) return;

                _DatabaseName = value;
            }
        }

        /// <summary>
        /// Setting the project also takes its id, which DataSaveAll then stores.
        /// </summary>
        public Project Project
        {
            get { return _Project; }
            set
            {
                if (_Project == value) return;

                _Project = value;
                _ProjectId = value.ProjectId;
            }
        }

        public List<SourceTable> SourceTables
        {
            get
            {
                if (_SourceTables == null)
                    _SourceTables = new List<SourceTable>();
                return _SourceTables;
            }
            set { _SourceTables = value; }
        }

        public int SupportMaxEntityId
        {
            get { return _SupportMaxEntityId; }
            set
            {
                if (_SupportMaxEntityId == value) return;

                _SupportMaxEntityId = value;
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Keeps the highest entity id seen.
        /// </summary>
        public void RegisterEntityId(int entityId)
        {
            if (entityId > _SupportMaxEntityId)
                _SupportMaxEntityId = entityId;
        }

        /// <summary>
        /// Stamps the project id, then inserts the database while its id is below 1, reading the new
        /// id back, and updates it otherwise.
        /// </summary>
        public static void DataSaveAll(SourceDatabase sourceDatabase, int projectId)
        {
            sourceDatabase.ProjectId = projectId;
            bool insert = sourceDatabase.SourceDatabaseId < 1;

            using (DbConnectionScope connectionScope = new DbConnectionScope(DbConnectionScopeOption.JoinExisting))
            using (DbCommand command = DbUtility.CreateCommandParameter(DefaultDatabaseFactory.Instance, insert ? "up_Add_SourceDatabase" : "up_Upd_SourceDatabase"))
            {
                DbUtility.SetParameterValue(command, "SourceDatabaseId", sourceDatabase.SourceDatabaseId);
                DbUtility.SetParameterValue(command, "ProjectId", sourceDatabase.ProjectId);
                DbUtility.SetParameterValue(command, "DatabaseName", sourceDatabase.DatabaseName);

                DbUtility.ExecuteNonQuery(command);

                if (insert)
                    sourceDatabase.SourceDatabaseId = (int)DbUtility.GetParameterValue(command, "SourceDatabaseId");
            }
        }

        #endregion
    }
}
