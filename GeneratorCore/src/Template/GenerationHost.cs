/*
 * Supplies the services the Visual Studio text templating engine asks of its host while it turns a
 * template into output: include files, assembly and file paths, host options, an AppDomain for the
 * run, and a place to keep the output extension, encoding and compile errors. TemplateFileValue
 * must be set before a run, because path lookups fall back to the template's folder. The engine
 * writes the extension, encoding and errors through the Set methods and LogErrors, and the
 * read-only properties then return them.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GeneratorCore.Template
{
    [Serializable]
    public class GenerationHost : Microsoft.VisualStudio.TextTemplating.ITextTemplatingEngineHost
    {
        /// <summary>
        /// Has no setter in this class; if it is still null when a fallback lookup runs,
        /// Path.GetDirectoryName returns null and Path.Combine throws ArgumentNullException.
        /// </summary>
        internal string TemplateFileValue;

        private string fileExtensionValue = ".txt";
        private Encoding fileEncodingValue = System.Text.Encoding.UTF8;

        /// <summary>
        /// Stays empty unless the engine calls LogErrors, which it does only when there are errors.
        /// After that it holds only the most recent collection passed in.
        /// </summary>
        private CompilerErrorCollection errorsValue = new CompilerErrorCollection();

        public string TemplateFile
        {
            get { return TemplateFileValue; }
        }
        public string FileExtension
        {
            get { return fileExtensionValue; }
        }
        public System.Text.Encoding FileEncoding
        {
            get { return fileEncodingValue; }
        }
        public System.CodeDom.Compiler.CompilerErrorCollection Errors
        {
            get { return errorsValue; }
        }
        /// <summary>
        /// Each read builds a new one-item array holding the location of the assembly that defines
        /// Uri.
        /// </summary>
        public IList<string> StandardAssemblyReferences
        {
            get { return (new string[] { typeof(Uri).Assembly.Location }); }
        }
        public IList<string> StandardImports
        {
            get { return (new string[] { "System" }); }
        }
        /// <summary>
        /// A relative requestFileName is checked against the process's current directory, not the
        /// template's folder, and location stays empty even on success; a missing file returns
        /// false with empty content.
        /// </summary>
        public bool LoadIncludeText(string requestFileName, out string content, out string location)
        {
            content = string.Empty;
            location = string.Empty;

            if (File.Exists(requestFileName))
            {
                content = File.ReadAllText(requestFileName);
                return true;
            }
            return false;
        }
        public object GetHostOption(string optionName)
        {
            object returnObject;
            // Only CacheAssemblies is answered, with true; every other option name gets null.
            switch (optionName)
            {
                case "CacheAssemblies":
                    returnObject = true;
                    break;
                default:
                    returnObject = null;
                    break;
            }
            return returnObject;
        }        
        /// <summary>
        /// Tries the reference as given, then beside the template; when neither exists it returns
        /// an empty string, where ResolvePath returns its input.
        /// </summary>
        public string ResolveAssemblyReference(string assemblyReference)
        {
            if (File.Exists(assemblyReference))
            {
                return assemblyReference;
            }
            // Maybe the assembly is in the same folder as the text template that called the directive.
            string candidate = Path.Combine(Path.GetDirectoryName(TemplateFile), assemblyReference);

            if (File.Exists(candidate))
            {
                return candidate;
            }
            return "";
        }
        public System.Type ResolveDirectiveProcessor(string processorName)
        {
            if (string.Compare(processorName, "XYZ", StringComparison.OrdinalIgnoreCase) == 0)
            {
            }
            throw new Exception("Directive Processor not found");
        }        
        public string ResolvePath(string fileName)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("the file name cannot be null");
            }

            if (File.Exists(fileName))
            {
                return fileName;
            }

            // Maybe the file is in the same folder as the text template that called the directive.
            string candidate = Path.Combine(Path.GetDirectoryName(TemplateFile), fileName);

            if (File.Exists(candidate))
            {
                return candidate;
            }

            return fileName;
        }
        /// <summary>
        /// After the null checks, every parameter resolves to an empty string.
        /// </summary>
        public string ResolveParameterValue(string directiveId, string processorName, string parameterName)
        {
            if (directiveId == null)
            {
                throw new ArgumentNullException("the directiveId cannot be null");
            }
            if (processorName == null)
            {
                throw new ArgumentNullException("the processorName cannot be null");
            }
            if (parameterName == null)
            {
                throw new ArgumentNullException("the parameterName cannot be null");
            }

            return String.Empty;
        }
        /// <summary>
        /// The extension is stored as given, with no check for a leading dot.
        /// </summary>
        public void SetFileExtension(string extension)
        {
            fileExtensionValue = extension;
        }
        /// <summary>
        /// fromOutputDirective is not looked at, so the last encoding set wins whatever its source.
        /// </summary>
        public void SetOutputEncoding(System.Text.Encoding encoding, bool fromOutputDirective)
        {
            fileEncodingValue = encoding;
        }       
        public void LogErrors(System.CodeDom.Compiler.CompilerErrorCollection errors)
        {
            this.errorsValue = errors;
        }
        /// <summary>
        /// Each call creates a new AppDomain for the template run, set up like the calling domain
        /// (its folder and .config file). Unloading it is left to the caller.
        /// </summary>
        public AppDomain ProvideTemplatingAppDomain(string content)
        {
            return AppDomain.CreateDomain("Generation App Domain", null, AppDomain.CurrentDomain.SetupInformation);
        }
    }
}
