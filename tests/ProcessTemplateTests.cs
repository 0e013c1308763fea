/*
 * Runs text templates through ProcessUtility.ProcessTemplate. The template gets its table from a
 * value that the test first stores with SetItemInCache. Output goes to a temporary folder unique
 * to each test instance, and template errors are written to ERROR.txt in that folder.
 */
using System;
using System.IO;
using System.Linq;
using GeneratorCore.Entity;
using GeneratorCore.Template;
using Xunit;

namespace Tests
{
    public class ProcessTemplateTests
    {
        private readonly string output = Path.Combine(Path.GetTempPath(), "generator-tests-" + Guid.NewGuid().ToString("N"));

        private GenerationSetting Setting(string templateName)
        {
            Directory.CreateDirectory(output);
            // OutputName says .txt, yet the test reads Customer.sql back, so the file extension
            // comes from the template.
            return new GenerationSetting { TemplatePath = AppDomain.CurrentDomain.BaseDirectory, TemplateName = templateName, OutputPath = output, OutputName = "Customer.txt" };
        }

        [Fact]
        public void TemplateReadsTheCachedTableAndWritesTheFile()
        {
            SourceTable customer = Database.ReadSample(3).SourceTables.Single(t => t.TableName == "Customer");
            customer.MetaTableAbbrv = "cus";
            ProcessUtility.SetItemInCache("SourceTable", customer);

            string text = ProcessUtility.ProcessTemplate(Setting("SelectByPrimaryKey.tt"));

            Assert.Contains("CREATE PROCEDURE up_Get_Customer\n    @CustomerId INT\nAS\nSELECT\n    cus.CustomerId,\n", text);
            Assert.Contains("    cus.CreditLimit\nFROM Customer cus\nWHERE (cus.CustomerId = @CustomerId)", text);
            Assert.Equal(text, File.ReadAllText(Path.Combine(output, "Customer.sql")));
            Assert.False(File.Exists(Path.Combine(output, "ERROR.txt")));
        }

        [Fact]
        public void ErrorsGoToErrorFileAndBadSettingsThrow()
        {
            // The template refers to a name it never defines, so processing fails and the failure
            // text must land in ERROR.txt.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Broken.tt"), "<#@ assembly name=\"Mono.TextTemplating.dll\" #><#= NoSuchName #>");

            ProcessUtility.ProcessTemplate(Setting("Broken.tt"));

            Assert.Contains("NoSuchName", File.ReadAllText(Path.Combine(output, "ERROR.txt")));
            Assert.Throws<ArgumentNullException>(() => ProcessUtility.ProcessTemplate(null));
            // A null setting and a template file that does not exist throw, rather than writing an
            // error file.
            Assert.Throws<FileNotFoundException>(() => ProcessUtility.ProcessTemplate(Setting("Missing.tt")));
        }
    }
}
