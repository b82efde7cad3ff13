/*
 * Supplies the settings for a modal progress window. FixImagePathWindowOptions creates a
 * FixImagePathDescription in its constructor and exposes it as the formatter, and that formatter
 * gives a fixed localized title with no subtitle or progression text.
 */
using System.Windows;
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using Solvanex.Mvvm;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.UI;
using LandeZa.OpticsPro.Interfaces.Progression;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.Commands
{
    public class FixImagePathDescription : IProgressionFormatter
    {
        #region IProgressionFormatter Members

        public string FormatTitle(IProgression progression)
        {
            // The title is the same resource string whatever progression is passed; the argument
            // is never read.
            return Resources.FixImagePathLabel;
        }

        public string FormatSubtitle(IProgression progression)
        {
            return null;
        }

        public string FormatProgression(IProgression progression)
        {
            return null;
        }

        #endregion
    }


    public class FixImagePathWindowOptions : IProgressionWindowOptions
    {
        public FixImagePathWindowOptions()
        {
            // The formatter is created once here and kept for the life of the options object,
            // since its setter is private.
            ProgressionDescription = new FixImagePathDescription();
        }


        #region IProgressionWindowOptions Members

        public bool CreateCustomThread
        {
            get { return false; }
        }

        public bool ShowModalProgressWindow
        {
            get { return true; }
        }

        public IProgressionFormatter ProgressionDescription { get; private set; }

        #endregion
    }
}
