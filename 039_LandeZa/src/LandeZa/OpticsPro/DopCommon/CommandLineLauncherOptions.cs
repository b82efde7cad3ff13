/*
 * Parses launcher command-line arguments with Mono.Options into an application path, a mode and a
 * list of files that exist. The constructor rejects null entries, stores the default parent
 * process path, then parses once. Each option handler writes straight into the fields, so the
 * outcome depends on argument order. Files come either from a list file named by -f or from bare
 * arguments, and once one source has added files the other throws. Paths that do not exist on disk
 * are dropped without notice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LandeZa.OpticsPro.Interfaces.CommandLine;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using Mono.Options;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.DopCommon
{
    public class CommandLineLauncherOptions : ICommandLineLauncherOptions
    {
        private readonly IProcessHelper processHelper;

        private string applicationFilePath;
        private readonly List<string> files;
        private string filelist;

        public CommandLineLauncherOptions([NotNull]IEnumerable<string> arguments, [NotNull]IProcessHelper processHelper, string defaultParentProcessFilePath)
        {
            this.files = new List<string>();

            // Checked before parsing, so no option handler ever receives a null entry.
            if (arguments.Any(x => x == null))
            {
                throw new ArgumentException("A null argument is not supported");
            }

            this.processHelper = processHelper;
            this.applicationFilePath = defaultParentProcessFilePath;

            // The test option is accepted and ignored. The trailing '=' on the others makes
            // Mono.Options require a value, and '<>' receives every argument that no option
            // claims.
            var optionSet = new OptionSet()
                {
                    { "test|acceptancetests", arg => { } },
                    { "a=|application=", arg => this.ApplicationFilePath = arg },
                    { "m=|mode=", arg => this.Mode = arg },
                    { "f=|filelist=", this.SetFileList },
                    { "<>", this.AddFileArgument },
                   
                };

            optionSet.Parse(arguments);
        }

        public string ApplicationFilePath
        {
            // A null stored path, from a null default or because -a was not given, is resolved
            // through the process helper on every read rather than cached.
            get { return this.applicationFilePath ?? this.processHelper.GetParentProcessFilePath(); }
            private set { this.applicationFilePath = value; }
        }

        public string Mode { get; private set; }
        
        public IEnumerable<string> Files
        {
            get
            {
                return this.files;
            }
        }

        private void SetFileList(string file)
        {
            // Only files that existed were added, so 'missing.jpg -f list.txt' is accepted, while
            // 'a.jpg -f list.txt' throws when a.jpg is on disk.
            if (this.Files.Any())
            {
                throw new InvalidOperationException("Cannot mix -filelist argument and a list of files in the arguments");
            }

            if (File.Exists(file))
            {
                try
                {
                    // Set before reading, so a later bare file argument is refused even when the
                    // read below fails.
                    this.filelist = file;
                    var filelist = File.ReadAllLines(this.filelist);
                    this.files.AddRange(filelist.Where(File.Exists));
                }
                catch
                {
                    Log.Helper.DopCommon().Debug("Could not read the file sepcified in filelist argument");
                }
            }
        }

        private void AddFileArgument(string argument)
        {
            if (!string.IsNullOrEmpty(this.filelist))
            {
                throw new InvalidOperationException("Cannot mix -filelist argument and a list of files in the arguments");
            }

            if (File.Exists(argument))
            {
                this.files.Add(argument)    ;
            }
        }
    }
}
