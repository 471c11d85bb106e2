/*
 * Stores one tier's list of field/value pairs and reads them by field, with a missing field
 * counting as 0.
 */
using System;
using System.Collections.Generic;

namespace Ragdoll.Upgrades
{
    /// <summary>
    /// One tier of an upgrade: what it adds to its fields and the levels it takes.
    /// </summary>
    [Serializable]
    public abstract class UpgradeTier<TField, TData> where TData : UpgradeFieldData<TField>
    {
        public List<TData> fields;
        public int levelsToEndTier;

        internal float GetFieldValue(TField field)
        {
            // This is a linear search with the default comparer, so among duplicate entries for a
            // field only the first counts.
            TData data = fields.Find(x => EqualityComparer<TField>.Default.Equals(x.field, field));
            if (data == null)
            {
                return 0f;
            }
            return data.value;
        }
        internal bool ValueNotNull(TField field)
        {
            // The float test is exact, so a field set to 0 and a field left out both give false.
            return GetFieldValue(field) != 0f;
        }
        /// <summary>
        /// An empty list gives true.
        /// </summary>
        internal bool AllValuesNull()
        {
            foreach (TData data in fields)
            {
                if (data.value != 0f)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
