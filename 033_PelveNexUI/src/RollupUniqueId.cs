/*
 * Identifies a rollup by correction ID, correction type, user level and index. GetUniqueID interns
 * instances in a static list, so equal component values always yield the same object and callers
 * may compare ids by reference; ComparesTo is the field-by-field test used for that lookup.
 */
using System;
using System.Collections.Generic;

namespace PelveNex.UI
{
    public class RollupUniqueId
    {
        /// <summary>
        /// Leaves ID null and Type at its default, and is not entered in the interning list.
        /// </summary>
        public RollupUniqueId(UserLevel i_level, int i_index)
        {
            idAlgo = null;
            idPalette = default(LandeZa.OpticsPro.Interfaces.CorrectionType);
            partPalette = i_level;
            index = i_index;
        }

        protected RollupUniqueId(Correction.CorrectionID i_ID, LandeZa.OpticsPro.Interfaces.CorrectionType i_type, UserLevel i_level, int i_index)
        {
            idAlgo = i_ID;
            idPalette = i_type;
            partPalette = i_level;
            index = i_index;
        }

        public Correction.CorrectionID ID
        {
            get { return idAlgo; }
        }

        public int Index
        {
            get { return index; }
        }

        public UserLevel Level
        {
            get { return partPalette; }
        }

        public LandeZa.OpticsPro.Interfaces.CorrectionType Type
        {
            get { return idPalette; }
        }

        /// <summary>
        /// Linear search over every id created so far; for example, two calls with the same four
        /// values return one instance, and the list only grows.
        /// </summary>
        public static RollupUniqueId GetUniqueID(Correction.CorrectionID i_ID, LandeZa.OpticsPro.Interfaces.CorrectionType i_type, UserLevel i_level, int i_index)
        {
            RollupUniqueId uniqueCreate = new RollupUniqueId(i_ID, i_type, i_level, i_index);

            Predicate<RollupUniqueId> finderPredicate = uniqueCreate.ComparesTo;

            RollupUniqueId uniqueFound = s_lstUniqueIds.Find(finderPredicate);

            if (uniqueFound == null)
            {
                s_lstUniqueIds.Add(uniqueCreate);
                return uniqueCreate;
            }

            return uniqueFound;
        }

        public bool ComparesTo(RollupUniqueId obj)
        {
            // object.Equals lets a null ID on either side compare without throwing; two null IDs
            // count as equal.
            if (!object.Equals(obj.idAlgo, this.idAlgo)) return false;
            if (obj.idPalette != this.idPalette) return false;
            if (obj.partPalette != this.partPalette) return false;
            if (obj.index != this.index) return false;

            return true;
        }

        public override string ToString()
        {
            // Each component is followed by a semicolon, a null ID giving an empty first field.
            return idAlgo + ";" + idPalette + ";" + partPalette + ";" + index + ";";
        }

        private readonly Correction.CorrectionID idAlgo;

        private readonly LandeZa.OpticsPro.Interfaces.CorrectionType idPalette;

        private readonly int index;

        private readonly UserLevel partPalette;

        private static readonly List<RollupUniqueId> s_lstUniqueIds = new List<RollupUniqueId>();
    }
}
