// The example host: registers the scenes, loads StartMenu and plays the commands typed on standard input,
// one a line: "KEY... [N]" holds those keys for N frames (1 if none), "wait N" plays N frames with nothing held,
// "click NAME" clicks the button whose name starts with NAME. After each line it prints what a player would see.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

Scenes.Register();
Engine.Load("StartMenu");
Scenes.Play(1);
Show();
string line;
while (!Application.quit && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    int frames = int.TryParse(words[^1], out var n) ? n : 1;
    var scene = Application.loadedLevelName;
    if (words[0] == "click" && words.Length > 1)
        Scenes.Click(words[1]);
    else if (words[0] == "wait")
        Scenes.Play(frames);
    else if (words.SkipLast(n > 0 ? 1 : 0).All(w => Enum.TryParse<KeyCode>(w, out _)))
        Scenes.Play(frames, words.SkipLast(n > 0 ? 1 : 0).Select(Enum.Parse<KeyCode>).ToArray());
    else
        Console.WriteLine("commands: KEY... [N] (KeyCode names, such as Space RightArrow Mouse0), wait N, click NAME");
    if (Application.loadedLevelName != scene)
        Scenes.Play(1); // the new scene's first frame, that starts it
    Show();
}
if (Application.quit)
    Console.WriteLine("quit");

void Show()
{
    var shown = Engine.objects.Where(o => o.activeInHierarchy).ToList();
    var buttons = shown.Where(o => o.GetComponent<Button>() != null).Select(o => o.name);
    var texts = shown.Select(o => o.GetComponent<Text>()?.text).Where(t => t != null);
    Console.WriteLine($"[{Application.loadedLevelName}] buttons: {string.Join(", ", buttons)}" + string.Concat(texts.Select(t => " | " + t)));
    var master = GameObject.Find("GameMaster")?.GetComponent<GameMaster>();
    if (master == null)
        return;
    var mood = new[] { master.audienceHappyInst, master.audienceMehInst, master.audienceAngryInst }.First(o => o.active);
    var bears = shown.Select(o => o.GetComponent<bear>()).Where(b => b != null)
        .Select(b => (b.airBear ? "air" : b.isPhantom ? "phantom" : "ground") + " bear " + b.health + " at " + b.transform.position);
    Console.WriteLine($"hp {master.hp}, score {master.score}, audience {master.audience} ({mood.name}){(master.active ? "" : ", paused")}"
        + $", player at {GameObject.Find("Player").transform.position}; bears: {string.Join(", ", bears)}");
}
