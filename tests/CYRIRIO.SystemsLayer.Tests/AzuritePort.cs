/*
 * Holds the blob port shared by the Azurite fixture and its connection string.
 */
namespace CYRIRIO.SystemsLayer.Tests
{
    internal static class AzuritePort
    {
        public const int Blob = 10000;
    }
}
