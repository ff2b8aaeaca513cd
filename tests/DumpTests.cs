/*
 * xUnit tests that check the serialized dump.xml with XPath. Most of them read the fixture's
 * default dump. The rest make an extra dump where a flag or a database row must differ. Paths
 * follow the serializer's shapes: a wrapper named after the field holds items named after their
 * type, as in resellers/Reseller. One fixture instance serves the whole class, so a test that
 * changes the database puts the row back in a finally block.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using psadumpagent;
using psadumpschema;
using Xunit;

namespace Tests
{
    public class DumpTests : IClassFixture<DumpFixture>
    {
        private readonly DumpFixture m_fixture;
        private readonly XDocument m_dump;

        public DumpTests(DumpFixture fixture)
        {
            m_fixture = fixture;
            m_dump = fixture.Default.Xml;
        }

        private static string[] Values(XNode scope, string xpath)
        {
            return scope.XPathSelectElements(xpath).Select(element => element.Value).ToArray();
        }

        private static string[] Descriptions(XNode scope)
        {
            // Formats each description as objectName/objectType/text. An empty text leaves a
            // trailing slash, as with the blog.example.test entry.
            return scope.XPathSelectElements("preferences/descriptions/description/Description")
                .Select(d => d.Attribute("objectName").Value + "/" + d.Attribute("objectType").Value + "/" + d.Value).ToArray();
        }

        private static XElement WebspaceOf(XDocument dump)
        {
            // The predicate matches on the name child element of each Domain.
            return dump.XPathSelectElement("/dump/webspaces/Domain[name='example.test']");
        }

        private XElement Webspace => WebspaceOf(m_dump);

        /// <summary>
        /// The sites/site/Site path comes from the Site array inside the Sites wrapper.
        /// </summary>
        private XElement Site(string name) => Webspace.XPathSelectElement($"phosting/sites/site/Site[name='{name}']");

        [Fact]
        public void Start_WritesDumpOfVersion12WithServerResellerAndWebspaceWithSite()
        {
            Assert.Equal("12.0", m_dump.Root.Attribute("version").Value);
            Assert.NotNull(m_dump.XPathSelectElement("/dump/server"));
            Assert.Equal(new[] { "res1" }, Values(m_dump, "/dump/resellers/Reseller/name"));
            // Order matters here: shop comes before blog in the written list.
            Assert.Equal(new[] { "shop.example.test", "blog.example.test" }, Values(Webspace, "phosting/sites/site/Site/name"));
        }

        [Fact]
        public void Server_CarriesEmbeddedDataRestrictedDomainsAdminDescriptionsAndMailSettings()
        {
            XElement server = m_dump.XPathSelectElement("/dump/server");
            Assert.Equal(new[] { "server data" }, Values(server, "embeddedData/data/note"));
            Assert.Equal(new[] { "bad.test", "worse.test" }, Values(server, "restrictedDomains/restrictedDomain/RestrictedDomain/name"));
            // This field is left null, so no element is written.
            Assert.Null(server.Element("iisAppPoolGlobalSettings"));
            // Sorting by name makes the check independent of the order the settings were read in.
            Assert.Equal(new[] { "outgoing_messages_enable", "outgoing_messages_mbox_limit" },
                server.XPathSelectElements("mailSettings/outgoingMessages/NameValueElement").Select(e => e.Attribute("name").Value).OrderBy(n => n));
            string[] descriptions = Descriptions(m_dump.XPathSelectElement("/dump/admin"));
            // The admin's descriptions cover domains, resellers and clients. Eight in all are
            // expected, including one with empty text.
            Assert.Equal(8, descriptions.Length);
            Assert.Contains("example.test/domain/admin note", descriptions);
            Assert.Contains("blog.example.test/domain/", descriptions);
            Assert.Contains("res1/reseller/reseller one", descriptions);
            Assert.Contains("cli3/client/direct client", descriptions);
        }

        [Fact]
        public void Server_OfPanelOlderThan11_6_2_GetsEmbeddedDataButNoRestrictedDomainsNorDescriptions()
        {
            // Lowers the panel version stored in misc. Only dumps made after this see the change,
            // since the default dump was taken in the fixture constructor.
            DumpFixture.Execute(DumpFixture.ConnectionString, "UPDATE misc SET val = '11.6.1' WHERE param = 'version'");
            try
            {
                XDocument dump = m_fixture.Dump().Xml;
                Assert.Equal(new[] { "server data" }, Values(dump, "/dump/server/embeddedData/data/note"));
                Assert.Null(dump.XPathSelectElement("/dump/server/restrictedDomains"));
                Assert.Null(dump.XPathSelectElement("/dump/admin/preferences/descriptions"));
            }
            finally
            {
                // Puts the stored version back so later dumps in this class see the original data.
                DumpFixture.Execute(DumpFixture.ConnectionString, "UPDATE misc SET val = '12.0.18' WHERE param = 'version'");
            }
        }

        [Fact]
        public void DatabaseServers_CarryTheirParameters_EmptyWithoutASet()
        {
            // Both name and order of database server 1's parameters are checked.
            Assert.Equal(new[] { "server_version=10.11", "admin_login=dba" },
                m_dump.XPathSelectElements("/dump/server/dbServers/DbServer[id='1']/parameters/NameValueElement")
                    .Select(e => e.Attribute("name").Value + "=" + e.Value));
            // Server 2 has no parameter set, yet its parameters wrapper is still written, empty.
            Assert.Empty(m_dump.XPathSelectElement("/dump/server/dbServers/DbServer[id='2']/parameters").Elements());
        }

        [Fact]
        public void Reseller_DescribesItsClientsAndItsOwnAndItsClientsDomains()
        {
            XElement reseller = m_dump.XPathSelectElement("/dump/resellers/Reseller");
            Assert.Equal(new[] { "cli1", "cli2" }, Values(reseller, "clients/string"));
            // The reseller's own domain comes first, then the domains of its clients.
            Assert.Equal(new[] { "res.test", "one.test", "two.test" }, Values(reseller, "domains/string"));
            Assert.Equal(new[] { "cli1/client/client one", "cli2/client/client two", "res.test/domain/own domain",
                "one.test/domain/domain of cli1", "two.test/domain/domain of cli2" }, Descriptions(reseller));
        }

        [Fact]
        public void Webspace_CarriesDescriptionAndItsSubscriptionAndBoundWordPressInstances()
        {
            Assert.Equal(new[] { "main webspace" }, Values(Webspace, "preferences/descriptions/description/Description"));
            Assert.Equal(new[] { "/httpdocs/unbound" }, Values(Webspace, "wpInstances/wordPressInstance/WpInstance/path"));
            // Exactly one instance sits under phosting. Its three children are path, isIgnored and
            // the property wrapper, whose joined text is the version value.
            Assert.Equal(new[] { "/httpdocs/main", "1", "6.3" },
                Webspace.XPathSelectElement("phosting/wpInstances/wordPressInstance").Elements().Single().Elements().Select(e => e.Value));
        }

        [Fact]
        public void Webspace_MissingFromDomains_EndsWithBUException()
        {
            // The environment and agent point at the fixture root, and only domain-level dumping
            // is exercised here.
            var env = new psa120dumpagent.PsaDumpEnv(new DumpParams(DumpFixture.ConnectionString, m_fixture.Root, m_fixture.Vhosts));
            var agent = new psa120dumpagent.PsaDumpAgent(env, new FileNameStructureCreator(m_fixture.Root));
            var missing = new Domain { id = "99", name = "missing.test", ascName = "missing.test" };
            // Domain 99 has no row in the database, so dumping it must end in BUException. The
            // parent argument is null here.
            Assert.Throws<BUException>(() => new psa120dumpagent.DomainDumpObject(agent, null, missing).dump());
        }

        [Fact]
        public void MailSystem_CarriesLimitsAndMailUsersTheirDescriptionLimitsGuidAndCpAccessDefault()
        {
            XElement mail = Webspace.Element("mailsystem");
            Assert.Equal(new[] { "200" }, Values(mail, "preferences/outgoingMessages/NameValueElement"));
            XElement info = mail.XPathSelectElement("mailuser/MailUser[name='info']");
            Assert.Equal(new[] { "info box" }, Values(info, "preferences/descriptions/description/Description"));
            Assert.Equal(new[] { "outgoing_messages_mbox_limit" },
                info.XPathSelectElements("preferences/outgoingMessages/NameValueElement").Select(e => e.Attribute("name").Value));
            Assert.Equal("uuid-info", info.Element("userGuid").Value);
            Assert.Equal("true", info.Element("cpAccessDefault").Value);
            XElement sales = mail.XPathSelectElement("mailuser/MailUser[name='sales']");
            Assert.Equal("uuid-sales", sales.Element("userGuid").Value);
            // No cpAccessDefault value is set for sales, so the element is absent.
            Assert.Null(sales.Element("cpAccessDefault"));
        }

        [Fact]
        public void MailUser_InMigrationMode_GetsNoCpAccessDefault()
        {
            // A migration-mode dump keeps the mail user's GUID but leaves cpAccessDefault out.
            XElement info = WebspaceOf(m_fixture.Dump(migration: true).Xml).XPathSelectElement("mailsystem/mailuser/MailUser[name='info']");
            Assert.Equal("uuid-info", info.Element("userGuid").Value);
            Assert.Null(info.Element("cpAccessDefault"));
        }

        [Fact]
        public void DatabaseUsers_CarryRemoteAccessRulesAndAclHosts()
        {
            XElement User(string name) => Webspace.XPathSelectElement($"databases//DbUser[name='{name}']");
            // The three values come in RuleItem field order: access type, address, mask.
            Assert.Equal(new[] { "allow", "192.0.2.10", "255.255.255.0" }, Values(User("u_one"), "remoteAccessRules/RuleItem/*"));
            Assert.Equal(new[] { "localhost", "%.example.test" }, Values(User("u_one"), "acl/string"));
            // A user without rules or hosts still gets empty remoteAccessRules and acl wrappers.
            Assert.Empty(User("u_two").Element("remoteAccessRules").Elements());
            Assert.Empty(User("u_two").Element("acl").Elements());
            Assert.Equal(new[] { "deny", "198.51.100.7", "255.255.255.255" }, Values(User("u_free"), "remoteAccessRules/RuleItem/*"));
            Assert.Equal(new[] { "db.example.test" }, Values(User("u_free"), "acl/string"));
            // Database users of installed applications carry their own host lists, found by user
            // id.
            Assert.Equal(new[] { "app.example.test" }, Values(Webspace, "phosting/applications//DbUser[id='7']/acl/string"));
            Assert.Equal(new[] { "shop-app.example.test" }, Values(Site("shop.example.test"), "phosting/applications//DbUser[id='8']/acl/string"));
        }

        [Fact]
        public void DatabaseUser_WithAFailingRule_WarnsForThatUserOnly()
        {
            // A rule that fails to parse drops the whole rule list for that user, and the element
            // is absent.
            Assert.Null(Webspace.XPathSelectElement("databases//DbUser[name='u_bad']/remoteAccessRules"));
            // Exactly one warning is expected across the default dump. It embeds the
            // FormatException message from AccessTypeEntity.Parse.
            Assert.Equal(new[] { "Cannot backup remote access rules for user 'u_bad': Unknown access type 'bogus'" }, m_fixture.Default.Env.Warnings);
        }

        [Fact]
        public void Site_CarriesDescriptionWordPressInstancesDynamicIpSecurityAndMailLimits()
        {
            XElement shop = Site("shop.example.test");
            Assert.Equal(new[] { "shop site" }, Values(shop, "preferences/descriptions/description/Description"));
            Assert.Equal(new[] { "/shop/wp" }, Values(shop, "phosting/wpInstances/wordPressInstance/WpInstance/path"));
            // Values follow the declared property order of DynamicIpSecurity.
            Assert.Equal(new[] { "true", "100", "false", "50", "10" }, Values(shop, "phosting/dynamicIpSecurity/*"));
            Assert.Equal(new[] { "20" }, Values(shop, "mailsystem/preferences/outgoingMessages/NameValueElement"));
            // The blog site has no such settings, so the element is absent.
            Assert.Null(Site("blog.example.test").XPathSelectElement("phosting/dynamicIpSecurity"));
        }

        [Fact]
        public void Application_WithApsResourceId_CarriesItsLinkedWordPressInstance()
        {
            // Only the application named wordpress has a linked instance. The values are path,
            // isIgnored and the property text.
            Assert.Equal(new[] { "/httpdocs/aps", "0", "6.1" }, Values(Webspace, "phosting/applications/sappInstalled/SappInstalled[name='wordpress']/wordPressInstance/*"));
            Assert.Null(m_dump.XPathSelectElement("//SappInstalled[name='shop']/wordPressInstance"));
            Assert.Null(m_dump.XPathSelectElement("//SappInstalled[name='unlinked']/wordPressInstance"));
        }

        [Fact]
        public void VhostContent_IsArchivedWithoutExcludedNames_ErrorDocsApart()
        {
            // Opens the archive named by the Cid file text, taken relative to the dump directory.
            string[] Entries(string xpath)
            {
                using ZipArchive zip = ZipFile.OpenRead(Path.Combine(m_fixture.Default.Directory, Webspace.XPathSelectElement(xpath).Value));
                return zip.Entries.Select(entry => entry.FullName).ToArray();
            }
            // The logs folder and the error documents are absent from the vhosts archive.
            Assert.Equal(new[] { "httpdocs/index.html" }, Entries("phosting/content/Cid[type='vhosts']/file"));
            // Error documents sit at the root of their own archive.
            Assert.Equal(new[] { "404.html" }, Entries("phosting/content/Cid[type='error_docs']/file"));
            // The blog site has no error_docs folder, so only a vhosts item is written.
            Assert.Equal(new[] { "vhosts" }, Values(Site("blog.example.test"), "phosting/content/Cid/type"));
        }

        [Fact]
        public void VhostContent_InDeferredMode_IsRegisteredByPathAndNotPacked()
        {
            // In deferred mode each Cid records the source directory as its path. No file name is
            // written and no zip is created.
            DumpFixture.Result result = m_fixture.Dump(deferred: true);
            XElement webspace = WebspaceOf(result.Xml);
            string vhost = Path.Combine(m_fixture.Vhosts, "example.test");
            Assert.Equal(new[] { vhost, Path.Combine(vhost, "error_docs") }, Values(webspace, "phosting/content/Cid/path"));
            Assert.Empty(webspace.XPathSelectElements("phosting/content/Cid/file"));
            Assert.Empty(Directory.GetFiles(result.Directory, "*.zip"));
        }
    }
}
