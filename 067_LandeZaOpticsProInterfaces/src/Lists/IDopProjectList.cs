namespace LandeZa.OpticsPro.Interfaces.Lists {
    /// <summary>
    /// A project: a list the user builds, in which each item keeps the order it was inserted in
    /// (see IDopItem.GetInsertionOrder).
    /// </summary>
    public interface IDopProjectList : IDopList {
    }
}
