/*
 * Callback receiving a processed multiscale output and the scale it concerns.
 */
namespace LandeZa.OpticsPro.Interfaces.Preview
{
	public delegate void TargetProcessedHandler(IMultiscaleOutput multiscaleOutput, uint scale);
}
