// The start: the engine's part for one scene, turning each command typed into input and a frame.
using System;
using System.Globalization;
using UnityEngine;

// Invariant culture makes float.Parse take a dot as the decimal point whatever the machine's
// locale, and numbers print with dots.
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
var scene = new Scene();
// One frame before the first print lets the new scripts run Start and their first Update.
Engine.Frame();
scene.Print();
// Reads commands until the input ends and ReadLine gives null.
for (string line; (line = Console.ReadLine()) != null;)
{
    var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (a.Length == 0)
        continue;
    try
    {
        switch (a[0])
        {
            case "add": scene.abilityController.CreateAbility(int.Parse(a[1])); break;
            case "press": scene.Press(int.Parse(a[1]), int.Parse(a[2])); break;
            case "drag": scene.Drag(float.Parse(a[1]), float.Parse(a[2])); break;
            case "release": scene.Release(); break;
            case "hover": scene.Nodes[int.Parse(a[1])].OnPointerEnter(null); break;
            case "leave": scene.Nodes[int.Parse(a[1])].OnPointerExit(null); break;
            case "final": scene.abilityController.Final(true); break;
            case "volume":
                scene.audioController.scrollbar.value = float.Parse(a[1]);
                scene.audioController.SetSoundLevel();
                break;
            case "fadein": scene.buttonColorController.FadeIn(); break;
            case "fadeout": scene.buttonColorController.FadeOut(); break;
            case "condition": DialogeController.conditions.Add(a[1]); break;
            case "dialog":
                var dialog = Scene.NewDialog();
                var b = dialog.dialogeBranches[0];
                Console.WriteLine($"{dialog.name}: {b.linkType}, answers {b.answersKeys.Count}, next {b.nextBranch}, onBlock {b.branchOnBlock}");
                break;
            case "wait": Engine.Wait(float.Parse(a[1])); break;
            default:
                Console.WriteLine("unknown command: " + a[0]);
                // An unknown command skips both the frame and the print that follow.
                continue;
        }
        // Each handled command is followed by one frame, so "wait 1" runs round(1 / 0.02) = 50
        // frames and then this 51st.
        Engine.Frame();
    }
    catch (Exception e)
    {
        // A missing or malformed argument, as in "add x" or "press 9" with three nodes, lands
        // here; the loop goes on and the scene is still printed.
        Console.WriteLine(e.GetType().Name + ": " + e.Message);
    }
    scene.Print();
}
