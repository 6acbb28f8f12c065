/*
 * Checks two client-side pieces: a settings file round trip in a throwaway temp folder, and a
 * client whose server login is refused. After the refusal the session must stay logged out, and
 * later data requests must fail.
 */
using System.IO;
using Pelrira.Util;
using Trads.Lambda;
using Xunit;

namespace Pelrira.Tests
{
    public class ClientTests
    {
        [Fact]
        public void SettingsFileReadsWritesAndNeverCreatesOnLoad()
        {
            string dir = Path.Combine(Path.GetTempPath(), "settings-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string name = Path.Combine(dir, "a.conf");
                var s = new clsSettingFileHandler();
                // Loading a missing file returns false and must not create it, and unknown items
                // read as empty strings.
                Assert.False(s.xLoad(name));
                Assert.False(File.Exists(name));
                Assert.Equal("", s.xGetItem("AppServerName"));

                s.xSetItem("製品名_en", "A=B");
                s.xSetItem("ver", "8");
                Assert.True(s.xSave());
                // Appended lines, one of them with no '=', must not stop the file from loading,
                // and the separator-less line must yield no item.
                File.AppendAllText(name, "# comment\r\nno separator\r\n");

                var t = new clsSettingFileHandler();
                Assert.True(t.xLoad(name));
                // The value keeps its own '=', so key and value are split at the first '='.
                Assert.Equal("A=B", t.xGetItem("製品名_en"));
                Assert.Equal("8", t.xGetItem("ver"));
                Assert.Equal("", t.xGetItem("no separator"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ServerCallIsRefusedAndLeavesTheSessionLoggedOut()
        {
            // The data directory must be set before the reload, so that the client configuration
            // is read from the right place.
            clsSystemInfo.xSetAppDataDir();
            clsClientInfo.xReload();
            Assert.StartsWith("https://127.0.0.1:", clsClientInfo.xAppServerUrl);   // LambdaClient.conf beside the assembly

            var client = new clsClient("TEST");
            clsRet ret = client.xForcibleLogin("anonymous", "anonymous");
            Assert.True(ret.xIsError);
            // The refusal message includes the configured URL, which ties a failed login to its
            // address.
            Assert.Contains("URL=" + clsClientInfo.xAppServerUrl, ret.xGetMessage());
            Assert.False(clsClientSession.xIsLogin);

            // With no session, a data call fails with the fixed not-logged-in message.
            ret = client.xGetData("select 1");
            Assert.True(ret.xIsError);
            Assert.Equal("ログインしていません。", ret.xGetMessage());
        }
    }
}
