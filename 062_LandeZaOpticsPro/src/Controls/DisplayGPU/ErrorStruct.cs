/*
 * Pairs an error message with a flag marking whether an error occurred.
 */
namespace LandeZa.OpticsPro.Controls.DisplayGPU
{
    public class ErrorStruct
    {
        public string ErrorText { get; set; }
        public bool IsError { get; set; }
    }
}
