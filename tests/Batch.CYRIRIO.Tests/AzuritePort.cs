namespace CYRIRIO.SystemsLayer.Tests
{
    // the port of this project's Azurite (the systems tests use 10000 and may run alongside)
    internal static class AzuritePort
    {
        public const int Blob = 10001;
    }
}
