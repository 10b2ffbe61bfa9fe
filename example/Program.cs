// The start: does the host's part. It reads one command a line, runs it, then runs the engine's
// frames of 0.1 s: one after each command, or as many as `wait S` asks for.
using System;
using System.Linq;
using UnityEngine;

const float FrameLength = 0.1f;
Evledex4Unity game = Evledex4Unity.Instance;
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    int frames = 1;
    try
    {
        switch (words.FirstOrDefault())
        {
            case "wait":
                frames = (int)Math.Round(float.Parse(words[1]) / FrameLength);
                break;
            case "touch":
                Host.Touch(float.Parse(words[1]), float.Parse(words[2]));
                break;
            case "video":
                game.ShowVideoAd(words[1]);
                AdVedioCallBack.Instance.SetCallback(() => Console.WriteLine("game: gave the reward for video " + words[1]));
                break;
            case "pay":
                AdPayCallback.Instance.SetCallback(bought => Console.WriteLine("game: bought " + bought));
                game.Pay(int.Parse(words[1]), words[2]);
                break;
            default:
                Call(words);
                break;
        }
    }
    catch (SystemException)
    {
        Console.WriteLine("cannot run: " + line);
    }
    for (int i = 0; i < frames; i++)
        Host.Frame(FrameLength);
}

// The public method of that name and argument count on Evledex4Unity.Instance or AdVedioCallBack.Instance.
static void Call(string[] words)
{
    foreach (object target in new object[] { Evledex4Unity.Instance, AdVedioCallBack.Instance })
    {
        var method = target.GetType().GetMethods().FirstOrDefault(m => m.Name == words[0] && m.GetParameters().Length == words.Length - 1);
        if (method == null)
            continue;
        object[] args = method.GetParameters().Select((p, i) => p.ParameterType == typeof(string[]) ? words[i + 1].Split(',')
            : p.ParameterType == typeof(GameObject) ? GameObject.Find(words[i + 1]) : Convert.ChangeType(words[i + 1], p.ParameterType)).ToArray();
        object result = method.Invoke(target, args);
        if (method.ReturnType != typeof(void))
            Console.WriteLine(result ?? "null");
        return;
    }
    Console.WriteLine("no such command: " + string.Join(" ", words));
}
