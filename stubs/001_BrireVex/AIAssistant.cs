// Stand-in for the AI typing assistant (an external program of the product, toggled with
// Ctrl+F2), not in this repository. IsSupported is Supported until the program's own OS check
// says otherwise; Run and Close start and stop nothing.
namespace BrireVex
{
    public static class AIAssistant
    {
        public enum SupportedState
        {
            Supported,
            NotSupportedByOs
        }

        public static SupportedState IsSupported { get; set; } = SupportedState.Supported;

        public static void Run()
        {
        }

        public static void Close()
        {
        }
    }
}
