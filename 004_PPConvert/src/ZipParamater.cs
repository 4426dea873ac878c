/*
 * Bundles the inputs for one zip or unzip job into a single object; the constructor copies each
 * argument into its property, storing IsZip in bZip.
 */
namespace PPConvert
{
    class ZipParamater
    {
        public string[][] strZipSrc { get; set; }
        public string strUnzipSrc { get; set; }
        public string DestFilePath { get; set; }
        public string Password { get; set; }
        public bool bZip { get; set; }

        public ZipParamater(string[][] strZipSource, string strUnZipSource, string strDestFilePath, string strPassword, bool IsZip)
        {
            strZipSrc = strZipSource;
            DestFilePath = strDestFilePath;
            Password = strPassword;
            bZip = IsZip;
            strUnzipSrc = strUnZipSource;
        }
    }
}
