using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

// The tests share the one Evledex4Unity.Instance and the engine's clock, so they run in the order of their names.
public class ByName : ITestCaseOrderer
{
    public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase
    {
        return testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
    }
}

[TestCaseOrderer("ByName", "tests")]
public class JobTests
{
    static readonly TextWriter stdout = Console.Out;

    // Runs act, then frames of 0.1 s for the given seconds; gives back what was printed meanwhile.
    static string Run(Action act, float seconds = 0.1f)
    {
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            act();
            for (int i = 0; i < Math.Round(seconds * 10); i++)
                Host.Frame(0.1f);
        }
        finally
        {
            Console.SetOut(stdout);
        }
        return output.ToString();
    }

    [Fact]
    public void J01_StartUpMakesTheCallbackObjectsAndNamesThemToTheSdks()
    {
        string output = Run(() => { var unused = Evledex4Unity.Instance; }, 0);

        Assert.Contains("ad sdk: init", output);
        Assert.Contains("pay sdk: created", output);
        Assert.Contains("activity: window read", output);
        Assert.Contains("ad sdk: answers go to AdVedioCallBack", output);
        Assert.Contains("pay sdk: answers go to PayCallback", output);
        Assert.Same(AdVedioCallBack.Instance, GameObject.Find("AdVedioCallBack").GetComponent<AdVedioCallBack>());
        Assert.Same(AdPayCallback.Instance, GameObject.Find("PayCallback").GetComponent<AdPayCallback>());
    }
}
