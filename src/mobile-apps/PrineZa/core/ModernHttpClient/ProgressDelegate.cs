/*
 * Progress callback taking bytes, totalBytes and totalBytesExpected counts.
 */
namespace ModernHttpClient
{
    public delegate void ProgressDelegate(long bytes, long totalBytes, long totalBytesExpected);
}
