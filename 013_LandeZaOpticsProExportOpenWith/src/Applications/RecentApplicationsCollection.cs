using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.UI.Serialization;

namespace LandeZa.OpticsPro.Export.OpenWith.Applications
{
    /// <summary>
    /// The applications the Open With export has been used with, most recently used first, one
    /// entry per executable (applications compare by file name). It is kept in the
    /// RecentApplications user setting as the string Serialize returns.
    /// </summary>
    public class RecentApplicationsCollection : IEnumerable<IApplication>
    {
        private static readonly Type[] KnownTypes = { typeof(Application) };

        private readonly List<IApplication> applications = new List<IApplication>();

        /// <summary>
        /// Raised after every change of the list.
        /// </summary>
        public event Action CollectionChanged;

        /// <summary>
        /// An executable already listed keeps its entry.
        /// </summary>
        public void Add(IApplication application)
        {
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            if (!this.applications.Contains(application))
            {
                this.applications.Add(application);
                this.RaiseCollectionChanged();
            }
        }

        /// <summary>
        /// Replaces the list with the saved one. Unreadable data gives an empty list, and
        /// applications whose executable is gone are dropped.
        /// </summary>
        public void Deserialize(string data)
        {
            this.applications.Clear();
            List<IApplication> saved;
            if (!string.IsNullOrEmpty(data) && SerializationHelper.TryDeserialize(data, KnownTypes, out saved) && saved != null)
            {
                this.applications.AddRange(saved.Where(x => x != null && x.IsAvailable()).Distinct());
            }

            this.RaiseCollectionChanged();
        }

        public string Serialize()
        {
            return SerializationHelper.Serialize(this.applications.ToList(), KnownTypes);
        }

        public IEnumerator<IApplication> GetEnumerator()
        {
            return this.applications.OrderByDescending(x => x.LastUsage).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        private void RaiseCollectionChanged()
        {
            var handler = this.CollectionChanged;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
