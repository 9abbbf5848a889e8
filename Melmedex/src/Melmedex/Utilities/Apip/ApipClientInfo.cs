/*
 * Supplies the APIP client with the application's identity and connection settings. The server URL
 * is passed through from the IApipConfiguration given to the constructor. The name and version are
 * read from ApplicationConfiguration.DefaultConfiguration and ApipUtilities each time a property
 * is accessed. Nothing is cached, so the name can differ between reads if the test-bench or
 * network check gives a different answer.
 */
using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities.Apip
{


    public class ApipClientInfo : Melmedex.Apip.Client.IApipClientInfo
    {
        internal const string DebugServerUrl = "analytics-debug.example:80/Endpoint";

        internal const string SslCertificate = "-----BEGIN CERTIFICATE-----\\n\r\nMIIENjCCAx6gAwIBAgIBATANBgkqhkiG9w0BAQUFADBvMQswCQYDVQQGEwJTRTEU\\n\r\nMBIGA1UEChMLQWRkVHJ1c3QgQUIxJjAkBgNVBAsTHUFkZFRydXN0IEV4dGVybmFs\\n\r\nIFRUUCBOZXR3b3JrMSIwIAYDVQQDExlBZGRUcnVzdCBFeHRlcm5hbCBDQSBSb290\\n\r\nMB4XDTAwMDUzMDEwNDgzOFoXDTIwMDUzMDEwNDgzOFowbzELMAkGA1UEBhMCU0Ux\\n\r\nFDASBgNVBAoTC0FkZFRydXN0IEFCMSYwJAYDVQQLEx1BZGRUcnVzdCBFeHRlcm5h\\n\r\nbCBUVFAgTmV0d29yazEiMCAGA1UEAxMZQWRkVHJ1c3QgRXh0ZXJuYWwgQ0EgUm9v\\n\r\ndDCCASIwDQYJKoZIhvcNAQEBBQADggEPADCCAQoCggEBALf3GjPm8gAELTngTlvt\\n\r\nH7xsD821+iO2zt6bETOXpClMfZOfvUq8k+0DGuOPz+VtUFrWlymUWoCwSXrbLpX9\\n\r\nuMq/NzgtHj6RQa1wVsfwTz/oMp50ysiQVOnGXw94nZpAPA6sYapeFI+eh6FqUNzX\\n\r\nmk6vBbOmcZSccbNQYArHE504B4YCqOmoaSYYkKtMsE8jqzpPhNjfzp/haW+710LX\\n\r\na0Tkx63ubUFfclpxCDezeWWkWaCUN/cALw3CknLa0Dhy2xSoRcRdKn23tNbE7qzN\\n\r\nE0S3ySvdQwAl+mG5aWpYIxG3pzOPVnVZ9c0p10a3CitlttNCbxWyuHv77+ldU9U0\\n\r\nWicCAwEAAaOB3DCB2TAdBgNVHQ4EFgQUrb2YejS0Jvf6xCZU7wO94CTLVBowCwYD\\n\r\nVR0PBAQDAgEGMA8GA1UdEwEB/wQFMAMBAf8wgZkGA1UdIwSBkTCBjoAUrb2YejS0\\n\r\nJvf6xCZU7wO94CTLVBqhc6RxMG8xCzAJBgNVBAYTAlNFMRQwEgYDVQQKEwtBZGRU\\n\r\ncnVzdCBBQjEmMCQGA1UECxMdQWRkVHJ1c3QgRXh0ZXJuYWwgVFRQIE5ldHdvcmsx\\n\r\nIjAgBgNVBAMTGUFkZFRydXN0IEV4dGVybmFsIENBIFJvb3SCAQEwDQYJKoZIhvcN\\n\r\nAQEFBQADggEBALCb4IUlwtYj4g+WBpKdQZic2YR5gdkeWxQHIzZlj7DYd7usQWxH\\n\r\nYINRsPkyPef89iYTx4AWpb9a/IfPeHmJIZriTAcKhjW88t5RxNKWt9x+Tu5w/Rw5\\n\r\n6wwCURQtjr0W4MHfRnXnJK3s9EK0hZNwEGe6nQY1ShjTK3rMUUKhemPR5ruhxSvC\\n\r\nNr4TDea9Y355e6cJDUCrat2PisP29owaQgVR1EX1n6diIWgVIEM8med8vSTYqZEX\\n\r\nc4g/VhsxOBi0cQ+azcgOno4uG+GMmIPLHzHxREzGBHNJdmAPx/i9F4BrLunMTA5a\\n\r\nmnkPIAou1Z5jJh5VkpTYghdae9C8x49OhgQ=\\n\r\n-----END CERTIFICATE-----\\n";

        /// <summary>
        /// The URL is read through the stored configuration on every access instead of being copied
        /// at construction. With AlwaysOffApipConfiguration this yields an empty string.
        /// </summary>
        public string AnalyticsServerUrl 
        {
            get
            {
                return _configuration.AnalyticsServerUrl;
            }
        }

        public string ApplicationGuid 
        { 
            get
            {
                return "00000000-0000-0000-0000-000000000000";
            }
        }

        /// <summary>
        /// The checks are tried in order and the first match wins, so exactly one of the three
        /// suffixes is ever returned.
        /// </summary>
        public string ApplicationName 
        {
            get
            {
                // The testing check comes first, so a test run on the internal network still
                // reports Testing. The result reads, for example, "MELMEDEX Workbench- Testing",
                // with no space before the dash.
                if(ApplicationConfiguration.DefaultConfiguration.IsRunningWithinTestBenchOrArm())
                {
                    return "MELMEDEX Workbench" + "- Testing";
                }
                else if (ApipUtilities.IsUserOnMELMEDEXNetwork())
                {
                    // This branch is reached only when IsRunningWithinTestBenchOrArm is false. The
                    // network check is delegated through ApipUtilities to the client library.
                    return "MELMEDEX Workbench" + "- Internal";
                }
                else
                {
                    // This is the fallback for any run where neither check holds.
                    return "MELMEDEX Workbench" + "- External";
                }
            }
        }
        
        public string ApplicationVersion
        {
            get
            {
                // The version is taken in its dotted form from the running application's version
                // info, freshly on every read.
                return ApplicationConfiguration.DefaultConfiguration.VersionInfo.DottedVersionString;
            }
        }
        public bool UseSsl 
        { 
            get
            {
                // The value is constant, so the client is asked for SSL regardless of the
                // configuration in use.
                return true;
            }
        }

        /// <summary>
        /// The configuration is stored without a null check. A null argument only surfaces later,
        /// as a NullReferenceException when AnalyticsServerUrl is read.
        /// </summary>
        public ApipClientInfo(Melmedex.Utilities.Apip.IApipConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Only AnalyticsServerUrl reads this field. Because it is readonly, the source of the URL
        /// is fixed for the object's lifetime.
        /// </summary>
        private readonly Melmedex.Utilities.Apip.IApipConfiguration _configuration;
    }
}
