namespace Dortalix.DatabaseAccess.Connection
{
    /// <summary>
    /// Options for a connection scope registered with <see cref="DbConnectionManager"></see>.
    /// </summary>
    public class DbConnectionOptions
    {
        /// <summary>
        /// The default is Ambient, which DbConnectionScope treats like Required: it joins the open
        /// scope or opens one.
        /// </summary>
        private DbConnectionScopeOption _DbConnectionScopeOption = DbConnectionScopeOption.Ambient;

        public DbConnectionScopeOption DbConnectionScopeOption
        {
            get { return _DbConnectionScopeOption; }
            set
            {
                if (_DbConnectionScopeOption == value)
                    return;

                _DbConnectionScopeOption = value;
            }
        }
    }
}
