/*
 * Identifies a correction by a GUID plus a display name. Equality and hashing use only the GUID,
 * so two instances with the same GUID but different names are equal and share a dictionary slot.
 * ToString returns the name.
 */
using System;

namespace PelveNex.Correction
{
    public class CorrectionID
    {
        public static string NoneID = "00000000000000000000000000000000";
        public static string NoneName = "None";

        public CorrectionID(Guid i_guid, string i_name)
        {
            _guid = i_guid;
            _name = i_name;
        }

        public Guid GUID
        {
            get { return _guid ; }
        }

        public string Name
        {
            get { return _name; }
        }

        public override bool Equals(object other)
        {
            CorrectionID otherId = other as CorrectionID;
            return otherId != null && _guid.Equals(otherId._guid);
        }

        public override int GetHashCode()
        {
            return _guid.GetHashCode();
        }

        public override string ToString()
        {
            return _name;
        }

        /// <summary>
        /// Must stay after NoneID and NoneName. Static initializers run in textual order, so placed
        /// above them it would read both fields still unassigned.
        /// </summary>
        public static CorrectionID None = new CorrectionID(new Guid(NoneID), NoneName);

        private Guid _guid;
        private string _name;
    }
}
