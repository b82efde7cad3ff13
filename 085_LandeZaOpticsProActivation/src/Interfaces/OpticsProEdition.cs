/*
 * Lists the product editions, with None as the default zero value ahead of Standard and Elite.
 */
namespace LandeZa.OpticsPro.Activation.Interfaces
{
    public enum OpticsProEdition
    {
        None,
        Standard,
        Elite
    }

}
