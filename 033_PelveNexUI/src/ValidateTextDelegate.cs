namespace PelveNex.UI
{
    /// <summary>
    /// A delegate to the method to use to validate the value of a text box..
    /// </summary>
    public delegate void ValidateTextDelegate(LANDEZAEditBase i_edit);
}
