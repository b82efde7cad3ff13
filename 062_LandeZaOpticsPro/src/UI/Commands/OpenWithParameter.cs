/*
 * Carries an external editor together with the items it was requested for as one value; both are
 * set in the constructor and cannot be reassigned from outside.
 */
using System.Collections.Generic;
using LandeZa.OpticsPro.Export;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.UI.Commands
{
    public class OpenWithParameter
    {
        public OpenWithParameter(ExternalEditor editor, IEnumerable<IDopItem> caller)
        {
            Editor = editor;
            Caller = caller;
        }

        public IEnumerable<IDopItem> Caller { get; private set; }
        public ExternalEditor Editor { get; private set; }
    }
}
