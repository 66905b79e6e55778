namespace MainNS
{
    /// <summary>Keys that a build carries hidden from readers. This build carries none.</summary>
    public static class Cryptor
    {
        public static readonly string AzureKey = "";
    }
}
