/*
 * Holds the template and output paths and names, plus a flag for whether the result is written to
 * a file.
 */
#region Using
using System.IO;
#endregion

namespace GeneratorCore.Template
{
    public class GenerationSetting
    {
        #region Public Propertiess

        public string TemplatePathName
        {
            // Path.Combine returns TemplateName alone when it is a rooted path.
            get { return Path.Combine(TemplatePath, TemplateName); }
        }

        public string TemplatePath = "";
        public string TemplateName = "";

        public string OutputPath = "";
        public string OutputName = "";

        public bool OutputThisResultToFile = true;

        #endregion
    }
}
