/*
 * Abstract serializable base that gives each entity an integer Id, which is -1 until assigned.
 */
using System;

namespace GeneratorCore.Entity.Core
{
    [Serializable()]
    public abstract class ItemBase
    {
        private int _Id = -1;
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        protected ItemBase() { }
    }
}
