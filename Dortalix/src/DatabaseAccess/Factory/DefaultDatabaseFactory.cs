namespace Dortalix.DatabaseAccess.Factory
{
    using System.Configuration;
    using System.Data.Common;

    /// <summary>
    /// The provider and connection string of the connection string named DefaultDatabase in the
    /// program's .config file; its providerName is the invariant name of a registered DbProviderFactory.
    /// </summary>
    public class DefaultDatabaseFactory
    {
        public const string ConnectionStringName = "DefaultDatabase";

        private static DefaultDatabaseFactory _Instance;

        private DbProviderFactory _ProviderFactory;
        private string _ConnectionString;

        private DefaultDatabaseFactory(ConnectionStringSettings settings)
        {
            _ProviderFactory = DbProviderFactories.GetFactory(settings.ProviderName);
            _ConnectionString = settings.ConnectionString;
        }

        public static DefaultDatabaseFactory Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new DefaultDatabaseFactory(ConfigurationManager.ConnectionStrings[ConnectionStringName]);
                return _Instance;
            }
        }

        public DbProviderFactory ProviderFactory
        {
            get { return _ProviderFactory; }
        }

        public string ConnectionString
        {
            get { return _ConnectionString; }
        }
    }
}
