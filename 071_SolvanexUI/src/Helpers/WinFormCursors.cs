/*
 * Provides scaled hand and open-hand pan cursors for WinForms. The injected ICursorsHelper builds
 * each one on first access, and its Lazy caches it.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using System.Windows.Forms;
using PostSharp.Patterns.Model;
using Solvanex.UI.Properties;

namespace Solvanex.UI.Helpers
{
    /// <summary>
    /// The Shared creation policy gives one instance per MEF container, so the scaled cursors are
    /// built once.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WinFormCursors : ICursors
    {
        private readonly Lazy<Cursor> handCursor;
        private readonly Lazy<Cursor> panCursor;

        [ImportingConstructor]
        public WinFormCursors(ICursorsHelper cursorsHelper)
        {
            handCursor = new Lazy<Cursor>(() => cursorsHelper.CreateScaledCursor(Cursors.Hand));
            panCursor = new Lazy<Cursor>(() => cursorsHelper.CreateScaledCursor(Resources.open_hand_curseurPng));
        }

        [Reference]
        public Cursor HandCursor => handCursor.Value;

        [Reference]
        public Cursor PanCursor => panCursor.Value;
    }
}
