namespace PelveNex.PropertySources
{
    /// <summary>
    /// Allows only one single assignation of property for each unique id.
    /// It is not possible to modify it once the set method is called.
    /// </summary>
    public class PropertySourceWorm : PropertySource
    {
        #region Members

        /// <summary>
        /// Overloaded SetNoclone to prevent property heritage.
        /// </summary>
        /// <param name="prop">Property to set.</param>
        /// <returns>True if the property has been added to the PropertySourceWorm.</returns>
        public override bool SetNoClone(IProperty prop)
        {
            // A null property or the Empty property is never stored.
            if(prop == null || prop == Property.Empty)
            {
                return false;
            }

            // Write-once rule: once an Id holds a value, every later set is refused, and the first
            // value is kept.
            if (this[prop.Id] != Property.Empty)
            {
                return false;
            }
            else
            {
                return base.SetNoClone(prop);
            }
        }

        #endregion Members
    }
}
