// Stand-in for the Xbox 360's Thread.SetProcessorAffinity, which exists only on that console.
namespace System.Threading
{
    public static class ThreadExtensions
    {
        public static void SetProcessorAffinity(this Thread thread, int[] processorNumbers)
        {
        }
    }
}
