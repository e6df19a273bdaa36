/*
 * Tests run the settings program on a scripted list of commands ("tree", "click …", "key …") and
 * check the text it prints. Each test can build a fresh certificate folder with MakeStore. Run
 * passes that folder to the program through the TIZEN_CERT_STORE variable and then runs the
 * commands. Most assertions compare indented widget-tree text, so they also depend on nesting and
 * item order.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Xunit;

namespace Tests
{
    public class SettingCertificatesTests
    {
        /// <summary>
        /// Assembly of the program under test, which Host.Run executes with each command script.
        /// </summary>
        private static readonly System.Reflection.Assembly Program = typeof(SettingCertificates.Program).Assembly;
        /// <summary>
        /// Text that marks an empty list. Tests count it by splitting: two occurrences give three
        /// pieces, and three minus one is 2.
        /// </summary>
        private const string None = "DefaultLinearItem \"No certificates found\"";

        /// <summary>A store with a root CA ("Root") and a user certificate it issued ("Alice").</summary>
        private static string MakeStore()
        {
            var folder = Host.TemporaryFolder();
            using var caKey = RSA.Create(2048);
            var caRequest = new CertificateRequest("CN=Test Root, O=Test Org", caKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            // The root is marked as a CA with no path-length limit, which the details page must
            // show as "Certification Authority: True".
            caRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            caRequest.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign, true));
            // The root's validity window encloses the user certificate's window, so the issued
            // certificate is valid within its issuer's lifetime.
            using var ca = caRequest.CreateSelfSigned(new DateTimeOffset(2025, 1, 1, 0, 0, 0, TimeSpan.Zero), new DateTimeOffset(2035, 1, 1, 0, 0, 0, TimeSpan.Zero));
            // The root is written as PEM text and the user certificate as raw DER, so the store
            // must read both encodings. List entries show the file name without its extension
            // ("Root"), not the common name.
            File.WriteAllText(Path.Combine(folder, "Root.pem"), ca.ExportCertificatePem());

            using var userKey = RSA.Create(2048);
            var userRequest = new CertificateRequest("CN=Alice, O=Alice Org", userKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            userRequest.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature, true));
            // The serial bytes 0x12, 0x34 must appear as "1234" in the details, and the validity
            // bounds must appear in the "U" date format.
            using var user = userRequest.Create(ca, new DateTimeOffset(2026, 2, 3, 4, 5, 6, TimeSpan.Zero), new DateTimeOffset(2027, 2, 3, 4, 5, 6, TimeSpan.Zero), new byte[] { 0x12, 0x34 });
            File.WriteAllBytes(Path.Combine(folder, "Alice.der"), user.RawData);
            // A file that is not a certificate; the lists still show only Alice and Root, so the
            // program skips it.
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "not a certificate");
            return folder;
        }

        private static string Run(string store, params string[] commands)
        {
            // The variable is set before every run so each test sees its own store, or none when
            // the store is null.
            Host.SetVariable("TIZEN_CERT_STORE", store);
            return Host.Run(Program, commands);
        }

        [Fact]
        public void StartsOnManageCertificatesWithTheTwoCategories()
        {
            var output = Run(MakeStore(), "tree");

            // Each indent step of two spaces means one level deeper: the category items sit inside
            // the ScrollableBase.
            Assert.Contains("TextLabel \"Manage certificates\"\n    ScrollableBase\n      DefaultLinearItem \"Trusted root CA certificates\"\n      DefaultLinearItem \"User certificates\"", output);
        }

        [Fact]
        public void TrustedRootListsEveryCertificateAndUserListOnlyEndUsers()
        {
            var output = Run(MakeStore(), "click Trusted root CA certificates", "tree", "click BackButton", "click User certificates", "tree");

            Assert.Contains("\"Trusted root CA certificates\"\n    ScrollableBase\n      DefaultLinearItem \"Alice\"\n      DefaultLinearItem \"Root\"\n", output);
            // The match ends at "> quit", so no other item follows Alice: the root CA is left out
            // of the user list.
            Assert.Contains("\"User certificates\"\n    ScrollableBase\n      DefaultLinearItem \"Alice\"\n> quit", output);
        }

        [Fact]
        public void AnEmptyStoreShowsNoCertificatesInBothCategories()
        {
            var output = Run(Host.TemporaryFolder(), "click Trusted root CA certificates", "tree", "click BackButton", "click User certificates", "tree");

            Assert.Equal(2, output.Split(None).Length - 1);
        }

        [Fact]
        public void DetailsShowTheFieldsOfTheCertificateFile()
        {
            var output = Run(MakeStore(), "click User certificates", "click Alice", "tree");

            // The Replace puts a six-space-indented TextLabel line between each pair of entries,
            // matching the rendered labels. The first entry needs no prefix.
            Assert.Contains(string.Join("\n", new[]
            {
                "\"    Owner:\"", "\"    Common name:\"", "\"    Alice\"", "\"    Organisation:\"", "\"    Alice Org\"",
                "\"    Issuer\"", "\"    Common name:\"", "\"    Test Root\"", "\"    Organisation:\"", "\"    Test Org\"",
                "\"    Certificate information:\"", "\"    Version:\"", "\"    3\"",
                "\"    Valid from:\"", "\"    " + new DateTime(2026, 2, 3, 4, 5, 6, DateTimeKind.Utc).ToString("U") + "\"",
                "\"    Valid to:\"", "\"    " + new DateTime(2027, 2, 3, 4, 5, 6, DateTimeKind.Utc).ToString("U") + "\"",
                "\"    Serial number:\"", "\"    1234\"", "\"    Signature algorithm:\"", "\"    sha256WithRSAEncryption\"",
                "\"    Key usage:\"", "\"    Digital Signature\"", "\"    Certification Authority:\"", "\"    False\"", "\"    Public key:\"",
            }).Replace("\"\n\"", "\"\n      TextLabel \""), output);
            Assert.Contains("\"    Public-Key: (2048 bit)\n", output);
            Assert.Contains("\"Certificate details\"", output);

            output = Run(MakeStore(), "click Trusted root CA certificates", "click Root", "tree");
            // The self-signed root reports True for the CA field, while Alice reports False.
            Assert.Contains("\"    Certification Authority:\"\n      TextLabel \"    True\"", output);
        }

        [Fact]
        public void BackReturnsToThePageBeforeAndOnTheFirstPageEndsTheWidget()
        {
            var output = Run(MakeStore(), "click User certificates", "click Alice", "click BackButton", "tree", "click BackButton", "click BackButton");

            // One back from the details returns to the user list, not to the first page.
            Assert.Contains("> tree\nView\nNavigator\n  ContentPage\n    AppBar\n      Button BackButton\n      TextLabel \"User certificates\"", output);
            // A third back leaves the first page, which pops the widget and terminates it.
            Assert.EndsWith("content info: WIDGET_ACTION=POP\nwidget terminated\n", output);
            // The hardware back key and Escape also end the program on the first page, so the
            // later "tree" command never echoes.
            Assert.DoesNotContain("> tree", Run(MakeStore(), "key XF86Back", "tree"));
            Assert.DoesNotContain("> tree", Run(MakeStore(), "key Escape", "tree"));
        }

        [Fact]
        public void AnUnreadableStoreIsLoggedAndBothCategoriesShowNoCertificates()
        {
            var output = Run(null, "click Trusted root CA certificates", "tree", "click BackButton", "click User certificates", "tree");

            // A null store makes reading fail; the failure is logged and both lists show the empty
            // marker.
            Assert.Contains("unable to get root certificates", Host.Log);
            Assert.Equal(2, output.Split(None).Length - 1);
        }
    }
}
