/*
 * Engine states returned by the DopCor Status property.
 */
namespace PelveNex.DopCor.Interfaces
{
    public enum DopCorStatus
    {
        NotReady = 0,
        Idle = 1,
        Processing = 2,
    }
}
