/*
 * Runs a template file through the Visual Studio T4 engine with a GenerationHost, can write the
 * result to the output folder, and writes any template errors to a file in that folder. It also
 * stores and reads values by key in the call context, so data set before processing can be read
 * back by later code on the same call path.
 */
using System;
using System.Data;
using System.Text;
using GeneratorCore.Entity;
using System.Runtime.Remoting.Messaging;
using System.IO;
using GeneratorCore.Support;
using Microsoft.VisualStudio.TextTemplating;
using System.CodeDom.Compiler;

namespace GeneratorCore.Template
{
    public static class ProcessUtility
    {
        public static object GetItemFromCache(string key)
        {
            return CallContext.GetData(key);
        }

        public static void SetItemInCache(string key, object value)
        {
            CallContext.LogicalSetData(key, value);
        }

        public static string ProcessTemplate(GenerationSetting geneationSetting)
        {
            if (geneationSetting == null)
                throw new ArgumentNullException("Settings cannot be null");

            if (!File.Exists(geneationSetting.TemplatePathName))
                throw new FileNotFoundException("The file cannot be found");

            GenerationHost host = new GenerationHost();
            Microsoft.VisualStudio.TextTemplating.Engine templateEngine = new Microsoft.VisualStudio.TextTemplating.Engine();

            host.TemplateFileValue = geneationSetting.TemplatePathName;
            string templateContents = File.ReadAllText(geneationSetting.TemplatePathName);

            string outputContents = templateEngine.ProcessTemplate(templateContents, host);

            // The extension is read from the host after processing. For example, OutputName
            // "Customer.cs" with a host extension of ".sql" gives OutputPath\Customer.sql.
            string outputFilePath = Path.Combine(geneationSetting.OutputPath, Path.GetFileNameWithoutExtension(geneationSetting.OutputName) + host.FileExtension);
            if (geneationSetting.OutputThisResultToFile)
                File.WriteAllText(outputFilePath, outputContents, host.FileEncoding);

            // Errors do not stop the method: the output file has already been written and the text
            // is still returned. The errors go to ERROR.txt in the output folder, each followed by
            // two blank lines.
            if (host.Errors.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (CompilerError error in host.Errors)
                {
                    sb.AppendFormat("{0}\n\n\n", error.ToString());
                }

                File.WriteAllText(Path.Combine(geneationSetting.OutputPath, "ERROR.txt"), sb.ToString());
            }

            return outputContents;
        }
    }
}
