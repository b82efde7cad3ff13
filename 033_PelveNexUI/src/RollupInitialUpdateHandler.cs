namespace PelveNex.UI
{
    /// <summary>
    /// Handles the initial update of a rollup
    /// </summary>
    /// <param name="i_panBase">The base panel</param>
    /// <param name="i_panAdv">The advanced panel</param>
    public delegate void RollupInitialUpdateHandler(object i_panBase, object i_panAdv);
}
