/*
 * Tests Parameters over three sources: an XML element, a command-line array and a nested
 * Hashtable. The tests cover {$name} token expansion, typed getters with and without defaults,
 * child nodes, and the exception raised for each missing or bad value. The global command-line
 * test starts the test program again as a child process with arguments. TestRunner.Main then takes
 * its PrintCommandLineSettings branch, and the parent compares that console output.
 * ConfigFileProtectionTests checks that a protected file hides its plain text, loads back
 * unchanged, rejects an unprotected file, and that its values reach Parameters as tokens through
 * StdAppValEvaluator.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Xml;
using GALRINOR.Common;
using GALRINOR.Common.Security;

namespace EvnoZo.Tests
{
    class ParametersTests
    {
        void TestXmlSource()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Settings><Name>Lesson of {$Who}</Name><Count>12</Count><Bad>x12</Bad><On>yes</On>"
                + "<Node><Inner>5</Inner></Node><Item><V>1</V></Item><Item><V>2</V></Item><Pw>pa{$ss</Pw></Settings>");
            Hashtable values = new Hashtable();
            values["Who"] = "Ann";
            // The token evaluator supplies the value of {$Who} from the hashtable.
            Parameters p = new Parameters(new XmlParametersSource(doc.DocumentElement), new StrUtil.HashtableTokenEvaluator(values));

            TestUtil.AreEqual("Lesson of Ann", p.GetStr("Name"), "token expansion");
            // A "{$" with no closing brace is left in the text as it is.
            TestUtil.AreEqual("pa{$ss", p.GetStr("Pw"), "an unclosed token kept as text");
            TestUtil.AreEqual(12, p.GetInt("Count"), "int value");
            // The overloads that take a default return it for a missing name. Without a default, a
            // missing name throws, as checked below.
            TestUtil.AreEqual(7, p.GetInt("Missing", 7), "int default");
            TestUtil.AreEqual("none", p.GetStr("Missing", "none"), "string default");
            // "yes" reads as true.
            TestUtil.Check(p.GetBool("On") && !p.GetBool("Missing", false), "bool values");
            TestUtil.AreEqual(5, p.GetNode("Node").GetInt("Inner"), "child node");
            // One Parameters is returned for each element with that name, in document order, so
            // items[1] is the second Item.
            Parameters[] items = p.GetChildren("Item");
            TestUtil.AreEqual(2, items.Length, "child nodes");
            TestUtil.AreEqual("2", items[1].GetStr("V"), "second child");

            TestUtil.Throws<ParametersParameterExpectedException>(() => p.GetStr("Missing"), "missing mandatory value");
            // "x12" exists but cannot be parsed as an int, so this is an invalid-value error, not
            // a missing one.
            TestUtil.Throws<ParametersInvalidParameterException>(() => p.GetInt("Bad"), "unparsable int");
            TestUtil.Throws<ParametersNodeNotFoundException>(() => p.GetNode("Missing"), "missing node");
            TestUtil.Throws<ParametersChildNodesNotFoundException>(() => p.GetChildren("Missing"), "missing child nodes");
        }

        void TestCommandLineAndHashtableSources()
        {
            // Element 0 is the program name. "/Minutes" followed by "15" makes a name and its
            // value. The lookup "minutes" succeeds, so names match without regard to case.
            Parameters cmdLine = new Parameters(new CommandLineParametersSource(new string[] { "2x2.exe", "/Minutes", "15" }));
            TestUtil.AreEqual(15, cmdLine.GetInt("minutes"), "command line value");

            Hashtable sub = new Hashtable();
            sub["X"] = "3";
            Hashtable root = new Hashtable();
            root["Sub"] = sub;
            // A Hashtable stored as a value becomes a child node.
            TestUtil.AreEqual(3, new Parameters(new HashtableParametersSource(root)).GetNode("Sub").GetInt("X"), "hashtable node");
        }

        // TestRunner.Main prints the global command-line settings when it is started with arguments
        public static int PrintCommandLineSettings()
        {
            Parameters p = Parameters.CommandLineSettings;
            ArrayList names = p.GetValueNames();
            // The names are sorted so the output order is fixed. The expected "COUNT,MODE" shows
            // that the names come back in upper case.
            names.Sort();
            // For "/Mode fast /Count 3" this prints "fast 3 COUNT,MODE". With no arguments it
            // would print "- -1" followed by an empty list.
            Console.Write("{0} {1} {2}", p.GetStr("Mode", "-"), p.GetInt("Count", -1), string.Join(",", (string[])names.ToArray(typeof(string))));
            return 0;
        }

        void TestGlobalCommandLineSettings()
        {
            string exe = typeof(ParametersTests).Assembly.Location;
            string host = Process.GetCurrentProcess().MainModule.FileName;
            // When the main module is not the test assembly, the test runs inside a host. The
            // child then starts that host with the quoted assembly path as its first argument.
            bool hosted = !string.Equals(host, exe, StringComparison.OrdinalIgnoreCase);
            ProcessStartInfo psi = new ProcessStartInfo(hosted ? host : exe, (hosted ? "\"" + exe + "\" " : "") + "/Mode fast /Count 3");
            // UseShellExecute must be false for standard output to be redirected.
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            using (Process process = Process.Start(psi))
            {
                // The output is read to the end before WaitForExit, so a full pipe cannot leave
                // the child blocked.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                TestUtil.AreEqual("fast 3 COUNT,MODE", output, "settings from the program's own command line");
            }
        }

        public void Run()
        {
            TestXmlSource();
            TestCommandLineAndHashtableSources();
            TestGlobalCommandLineSettings();
        }
    }

    class ConfigFileProtectionTests
    {
        void TestRoundTripAndTampering()
        {
            string file = Path.Combine(TestUtil.NewTempDir(), "x.seccfg");
            ConfigFileProtection.Save(file, "<Config>secret</Config>");
            // The saved file must not contain the word in plain text.
            TestUtil.Check(File.ReadAllText(file).IndexOf("secret") < 0, "the saved file is not plain text");
            TestUtil.AreEqual("<Config>secret</Config>", ConfigFileProtection.Load(file), "round trip");

            // Overwriting the file with plain XML must make Load throw.
            File.WriteAllText(file, "<Config>secret</Config>");
            TestUtil.Throws<Exception>(() => ConfigFileProtection.Load(file), "an unprotected file");
        }

        // values of <exe>.seccfg reach Parameters as {$name} tokens, beside {$ExeDir}
        void TestSecureConfigTokens()
        {
            string exePathName = FileUtil.GetExePathName();
            string secCfg = exePathName + ".seccfg";
            // The file goes beside the running exe, where StdAppValEvaluator looks for it. The
            // finally block deletes it so later runs do not pick it up.
            ConfigFileProtection.Save(secCfg, "<Config><Db><Server>srv1</Server></Db></Config>");
            try
            {
                Hashtable values = new Hashtable();
                // {$Db/Server} is a path into the protected XML and yields srv1. {$ExeDir} yields
                // the exe's directory.
                values["Conn"] = "Server={$Db/Server};Dir={$ExeDir}";
                Parameters p = new Parameters(new HashtableParametersSource(values), new StdAppValEvaluator());
                TestUtil.AreEqual("Server=srv1;Dir=" + Path.GetDirectoryName(typeof(ConfigFileProtectionTests).Assembly.Location),
                    p.GetStr("Conn"), "expanded tokens");
            }
            finally
            {
                File.Delete(secCfg);
            }
        }

        public void Run()
        {
            TestRoundTripAndTampering();
            TestSecureConfigTokens();
        }
    }
}
