/*
 * Holds whatever object a drop produced, unchanged, behind the IDropData interface.
 */
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.DopCommon
{
    public class DropData : IDropData
    {
        public DropData(object data)
        {
            this.Data = data;
        }

        public object Data { get; private set; }
    }
}
