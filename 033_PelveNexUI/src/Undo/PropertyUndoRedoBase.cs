using System;
using System.Collections.Generic;
using PelveNex.Undo;
using PelveNex.PropertySources;

namespace PelveNex.UI.Undo
{
	/// <summary>
	/// Base class for undo/redo on properties.
	/// </summary>
	public abstract class PropertyUndoRedoBase : IUndo, IRedo, IDisposable
	{
		#region Protected properties

		/// <summary>
		/// Cache of properties source.
		/// </summary>
		protected Dictionary<int, PropertySourceWorm> m_targets = new Dictionary<int, PropertySourceWorm>();


		#endregion

		#region Properties

		/// <summary>
		/// Does the instance hold no target?
		/// </summary>
		public bool IsEmpty
		{
			get { return (m_targets.Count == 0);}
		}

		#endregion

		#region Construction

		#endregion

		#region Public methods

		/// <summary>
		/// Add a property 
		/// </summary>
		/// <param name="i_id">targe id where to take properties</param>
		/// <param name="i_prop">new property to save</param>
		/// <returns><c>true</c> if success</returns>
		public bool Add(int i_id, IProperty i_prop)
		{
			// Reuses the stored worm when the id is already known. The result is false only if
			// SetTarget rejects an id that has no stored worm.
			PropertySourceWorm worm = null;

			// If the id is not selected yet
			if(SetTarget(i_id))
			{
				worm = new PropertySourceWorm();
				m_targets.Add(i_id, worm);
			}
			else
				worm = GetStoredPropertySource(i_id);

			return worm != null && worm.Set(i_prop, true);
		}

		/// <summary>
		/// Add a source property 
		/// </summary>
		/// <param name="i_id">targe id where to take properties</param>
		/// <param name="i_src">new source to save</param>
		/// <returns><c>true</c> if success</returns>
		public bool Add(int i_id, PropertySourceWorm i_src)
		{
			// A duplicate id returns false here instead of letting Dictionary.Add throw. The
			// caller's worm is stored by reference, not copied.
			if(!SetTarget(i_id))
				return false;

			m_targets.Add(i_id, i_src);
			return true;
		}

		/// <summary>
		/// Add an image to the undo/redo experience
		/// </summary>
		/// <param name="i_id">targe id where to take properties</param>
		/// <returns><c>true</c> if success</returns>
		public bool Add(int i_id)
		{
			if(!SetTarget(i_id))
				return false;

			m_targets.Add(i_id, new PropertySourceWorm());
			return true;
		}

		/// <summary>
		/// Get the property source correponding to an id.
		/// </summary>
		/// <param name="i_id">id</param>
		/// <returns></returns>
		public PropertySourceWorm GetStoredPropertySource(int i_id)
		{
			if(m_targets.ContainsKey(i_id))
				return m_targets[i_id];

			return null;
		}

		/// <summary>
		/// Remove all targets and clear datas
		/// </summary>
		public virtual void Dispose()
		{
			// Clearing each worm also empties worms that callers passed in through Add(int,
			// PropertySourceWorm), because those are stored by reference.
			foreach(KeyValuePair<int, PropertySourceWorm> kvp in m_targets)
				kvp.Value.Clear();

			m_targets.Clear();
		}

		#endregion

		#region Private methods

		string IRedo.ToString()
		{
			return ToRedoString();
		}

		/// <summary>
		/// Does at least one target hold properties?
		/// </summary>
		/// <returns></returns>
		public bool IsValid()
		{
			// A target with an empty worm counts as no data, so IsValid can be false while IsEmpty
			// is also false.
			foreach(KeyValuePair<int, PropertySourceWorm> kvp in m_targets)
			{
				if(kvp.Value.Count != 0)
					return true;
			}

			return false;
		}

		string IUndo.ToString()
		{
			return ToUndoString();
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Can set this target where to take/set properties.
		/// </summary>
		/// <param name="i_id"></param>
		/// <returns></returns>
		protected virtual bool SetTarget(int i_id)
		{
			// The base accepts only ids that are not stored yet. An override that accepts a stored
			// id makes the Add overloads throw on the duplicate key.
			return(!m_targets.ContainsKey(i_id));
		}

		/// <summary>
		/// Undo/redo.
		/// </summary>
		/// <param name="i_new">instance in wich to save properties</param>
		/// <returns></returns>
		protected PropertyUndoRedoBase UndoRedo(PropertyUndoRedoBase i_new)
		{
			// No instance specified for saving properties
			if(i_new == null)
				return null;

			if(!ForceSelection())
				return null;

			// Collects the values actually applied across all targets. UpdateIHM receives them
			// once at the end.
			PropertySourceWorm worm = new PropertySourceWorm();

			// For each target
			foreach(KeyValuePair<int, PropertySourceWorm> kvp in m_targets)
			{
				// Get the dxoadjust property source
				PropertySource dest = GetTarget(kvp.Key);

				// The target no longer resolves, so its saved values are dropped and it is left
				// out of the inverse instance.
				if(dest == null)
				{
					kvp.Value.Clear();
					continue;
				}

				PropertySourceWorm val = new PropertySourceWorm();

				// For each undo/redo data setting
				foreach(IProperty p in kvp.Value)
				{
					// The current value is read before Set so it can be saved into the inverse
					// instance.
					IProperty prop = dest[p.Id];

					if(prop == null)
						continue;

					if(prop == Property.Empty)
						continue;

					// Modify
					if(!dest.Set(p, true))
						continue;
					
					// Save old values before modification
					val.Set(prop, true);
					// Update data for redo
					worm.Set(p, false);
				}

				kvp.Value.Clear();

				// Only targets where at least one value was applied go into the inverse, so i_new
				// can stay empty.
				if(val.Count > 0)
					i_new.Add(kvp.Key, val);
			}

			// Past ForceSelection this instance is always emptied by Dispose, so each undo/redo
			// instance applies at most once. The result is null when nothing was applied.
			PropertyUndoRedoBase result = null;

			if(!i_new.IsEmpty)
			{
				UpdateIHM(worm);
				result = i_new;
			}

			// Clear currently undo/redo datas
			Dispose();

			return result;
		}

		#endregion

		#region Abstract methods
		
		/// <summary>
		/// Redo this instance object.
		/// </summary>
		/// <returns>new instance for inverse processing.</returns>
		public abstract IUndo Redo();

		/// <summary>
		/// Undo this instance object.
		/// </summary>
		/// <returns>new instance for inverse processing.</returns>
		public abstract IRedo Undo();
		
		/// <summary>
		/// Force the selection of the elements if required.
		/// </summary>
		/// <returns>true if the elements are selected</returns>
		protected abstract bool ForceSelection();
		/// <summary>
		/// Get the property source correponding to an id.
		/// </summary>
		/// <param name="i_id">id</param>
		/// <returns></returns>
		protected abstract PropertySource GetTarget(int i_id);

		/// <summary>
		/// Description of the instance when redo.
		/// </summary>
		/// <returns></returns>
		protected abstract string ToRedoString();

		/// <summary>
		/// Description of the instance when undo.
		/// </summary>
		/// <returns></returns>
		protected abstract string ToUndoString();

		/// <summary>
		/// Update the GUI.
		/// </summary>
		/// <param name="i_srcModifs">GUI update</param>
		protected abstract void UpdateIHM(PropertySource i_srcModifs);
		#endregion
	}
}
