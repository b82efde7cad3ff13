namespace LandeZa.OpticsPro.Interfaces
{
    /// <summary>
    /// Builds an IDopListDescription for a given IDopList.
    /// </summary>
    public interface IDopListDescriptionFactory
    {
        #region Public methods

        IDopListDescription Create(IDopList dopList);

        #endregion Public methods
    }
}
