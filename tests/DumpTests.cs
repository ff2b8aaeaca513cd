using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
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

        private XElement Webspace => m_dump.XPathSelectElement("/dump/webspaces/Domain[name='example.test']");

        [Fact]
        public void Start_WritesDumpOfVersion12WithServerResellerAndWebspaceWithSite()
        {
            Assert.Equal("12.0", m_dump.Root.Attribute("version").Value);
            Assert.NotNull(m_dump.XPathSelectElement("/dump/server"));
            Assert.Equal(new[] { "res1" }, Values(m_dump, "/dump/resellers/Reseller/name"));
            Assert.Equal(new[] { "shop.example.test", "blog.example.test" }, Values(Webspace, "phosting/sites/site/Site/name"));
        }
    }
}
