/*
 * Holds a project's id, name and abbreviation as a serializable record. A new instance starts with
 * id -1 and empty strings. Each setter returns early when the value is unchanged and otherwise
 * just stores it, with no other effect.
 */
using System;

namespace GeneratorCore.Entity
{
    [Serializable]
	public class Project
	{
        /// <summary>
        /// -1 means no id has been given; only the int constructor or the setter changes it.
        /// </summary>
        private int _ProjectId = -1;
        private String _ProjectName = "";
        private String _ProjectAbbrv = "";

        public Project()
        {
        }
        public Project(int projectId)
        {
            _ProjectId = projectId;
        }

        public int ProjectId
        {
            get
            {
                return _ProjectId;
            }
            set
            {
                if (_ProjectId == value)
                    return;
                _ProjectId = value; 
            }
        }
        public String ProjectName
        {
            get
            {
                return _ProjectName;
            }
            set
            {
                if (_ProjectName == value)
                    return;
                _ProjectName = value; 
            }
        }
        public String ProjectAbbrv
        {
            get
            {
                return _ProjectAbbrv;
            }
            set
            {
                if (_ProjectAbbrv == value)
                    return;
                _ProjectAbbrv = value; 
            }
        }
    }
}
