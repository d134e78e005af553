/*
 * Runs the built ES_TestProject program as a child process and checks its console output end to
 * end. A background task collects standard output lines until the line for event 12 arrives. Enter
 * on standard input must then end the program within ten seconds, and the collected lines must
 * match the expected sequence exactly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace ES_TestProject.Tests
{
    public class ProgramTests
    {
        [Fact]
        public async Task PrintsEachAppendedEventAndRestartsTheSubscriptionAfterTwelve()
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "ES_TestProject.dll"))
                        {
                            RedirectStandardInput = true,
                            RedirectStandardOutput = true
                        };
            using var program = Process.Start(start);
            try
            {
                var lines = new List<string>();
                var reading = Task.Run(() =>
                {
                    string line;
                    while((line = program.StandardOutput.ReadLine()) != null)
                    {
                        lines.Add(line);
                        if(line == "Event Appeared at 12")
                            return;
                    }
                });
                // WaitAsync throws a TimeoutException after one minute if event 12 never appears,
                // which fails the test; if output ends early, the loop stops and Assert.Equal
                // reports the missing lines.
                await reading.WaitAsync(TimeSpan.FromMinutes(1));

                program.StandardInput.WriteLine();
                Assert.True(program.WaitForExit(10000), "Enter did not end the program");

                var expected = new[] { "Setting MetaData And Starting Subscription", "Stating Timer" }
                               .Concat(Enumerable.Range(0, 12).Select(n => "Event Appeared at " + n))
                               .Concat(new[] { "Sleeping.......", "Timer & SubScription Restarted", "Event Appeared at 12" });
                Assert.Equal(expected, lines);
            }
            finally
            {
                // Kill(true) ends the whole process tree, so a hung program does not outlive the
                // test run.
                if(!program.HasExited)
                    program.Kill(true);
            }
        }
    }
}
