namespace Dortalix.DatabaseAccess
{
    using System;
    using System.Data;

    /// <summary>
    /// Reads columns by name and gives 0, "" or false for a NULL.
    /// </summary>
    public class SafeDataReader : IDisposable
    {
        private IDataReader _DataReader;

        public SafeDataReader(IDataReader dataReader)
        {
            _DataReader = dataReader;
        }

        public bool Read()
        {
            return _DataReader.Read();
        }

        public int GetInt32(string name)
        {
            // An unknown column name makes GetOrdinal throw; only NULL is mapped, never a missing
            // column.
            int i = _DataReader.GetOrdinal(name);
            // A NULL and a stored 0 read the same, so callers cannot tell them apart.
            return _DataReader.IsDBNull(i) ? 0 : _DataReader.GetInt32(i);
        }

        public string GetString(string name)
        {
            int i = _DataReader.GetOrdinal(name);
            return _DataReader.IsDBNull(i) ? "" : _DataReader.GetString(i);
        }

        public bool GetBoolean(string name)
        {
            int i = _DataReader.GetOrdinal(name);
            return _DataReader.IsDBNull(i) ? false : _DataReader.GetBoolean(i);
        }

        public void Dispose()
        {
            // Disposing this wrapper also disposes the reader it was given.
            _DataReader.Dispose();
        }
    }
}
