using System;
using System.IO;

using Dortalix.Domain.Control;

using GeneratorCore.Engine;
using GeneratorCore.Entity;
using GeneratorCore.Support;
using GeneratorCore.Template;

namespace Example
{
    /// <summary>
    /// Reads a database's schema, merges it with the saved copy when its id is given, saves it, and
    /// runs a template for each current table.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: Example.exe <database> <template> <output folder> [saved database id]");
                return 1;
            }

            Project project = new Project(1);
            SourceDatabase sourceDatabase = new SourceDatabase();
            sourceDatabase.DatabaseName = args[0];

            // Reading, merging and saving share one transaction, which commits only if Complete is
            // reached; an exception before it rolls everything back.
            using (DomainControlScope scope = new DomainControlScope())
            {
                new ProcessRawData().ProcessDatabase(project, sourceDatabase);

                SourceDatabase savedDatabase = null;
                if (args.Length > 3)
                {
                    savedDatabase = new SourceDatabase();
                    // int.Parse throws on a fourth argument that is not a number.
                    savedDatabase.SourceDatabaseId = int.Parse(args[3]);
                    savedDatabase.ProjectId = project.ProjectId;
                    savedDatabase.DatabaseName = args[0];
                    savedDatabase.SourceTables = SourceTable.DataPopulateAll_ByDatabaseId(savedDatabase);
                }

                ProcessMergeData merge = new ProcessMergeData(sourceDatabase, savedDatabase);
                merge.ProcessDatabase();

                foreach (SourceTable table in sourceDatabase.SourceTables)
                {
                    // Only blank values are filled; any name already set is left as it is.
                    if (table.MetaName == "")
                        table.MetaName = DataUtility.FriendlyName(table.TableName);
                    if (table.MetaTableAbbrv == "")
                        table.MetaTableAbbrv = DataUtility.FriendlyAbbrv(table.TableName);
                }

                merge.ProcessDatabaseUpdate();
                scope.Complete();
            }

            // This is printed after the scope has ended, once the save has committed.
            Console.WriteLine("Saved database id: " + sourceDatabase.SourceDatabaseId);

            // Creates the output folder if it is missing; an existing folder is no error.
            Directory.CreateDirectory(args[2]);
            foreach (SourceTable table in sourceDatabase.SourceTables)
            {
                // Tables not flagged current get their names filled above but produce no output.
                if (!table.CurrentFl)
                    continue;

                // Set before each run, so the cache holds the table being generated.
                ProcessUtility.SetItemInCache("SourceTable", table);

                GenerationSetting setting = new GenerationSetting();
                // The full path is taken first, so a relative template argument resolves against
                // the current directory.
                setting.TemplatePath = Path.GetDirectoryName(Path.GetFullPath(args[1]));
                setting.TemplateName = Path.GetFileName(args[1]);
                setting.OutputPath = args[2];
                setting.OutputName = table.TableName;
                ProcessUtility.ProcessTemplate(setting);

                // Lists every file named after the table, whatever its extension, including files
                // left from earlier runs.
                foreach (string file in Directory.GetFiles(args[2], table.TableName + ".*"))
                    Console.WriteLine(file);
            }
            return 0;
        }
    }
}
