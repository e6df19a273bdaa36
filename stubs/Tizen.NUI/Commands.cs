// Stand-in for the user at the device: the UI host's console commands, one a line on standard
// input, each run on the main loop.
using System;
using System.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace Tizen.NUI
{
    internal static class Commands
    {
        internal static void Execute(string line)
        {
            var parts = line.TrimEnd('\r').Split(' ', 2);
            var argument = parts.Length > 1 ? parts[1] : "";
            switch (parts[0])
            {
                case "tree":
                    foreach (var (view, depth) in Window.Instance.ShownViews())
                    {
                        Console.WriteLine(new string(' ', depth * 2) + Describe(view));
                    }
                    break;
                case "click":
                    Click(argument);
                    break;
                case "select":
                    if (!Window.Instance.TouchableViews().OfType<CollectionView>().Any(view => view.Tap(argument)))
                    {
                        Console.WriteLine("nothing to select: " + argument);
                    }
                    break;
                case "type":
                    var field = Window.Instance.TouchableViews().OfType<TextField>().FirstOrDefault();
                    if (field != null)
                    {
                        field.Text = field.MaxLength > 0 && argument.Length > field.MaxLength ? argument.Substring(0, field.MaxLength) : argument;
                    }
                    break;
                case "key":
                    Window.Instance.FeedKey(argument);
                    break;
                case "resize":
                    var size = argument.Split(' ').Select(int.Parse).ToArray();
                    Window.Instance.Resize(size[0], size[1]);
                    break;
                case "wait":
                    MainLoop.Wait(int.Parse(argument));
                    break;
                case "quit":
                    MainLoop.Quit();
                    break;
                case "":
                    break;
                default:
                    Console.WriteLine("unknown command: " + parts[0]);
                    break;
            }
        }

        private static string Describe(View view)
        {
            var type = view.GetType().Name.Split('`')[0];
            var text = view.DisplayText != null ? $" \"{view.DisplayText}\"" : "";
            var name = view.Name ?? view.StyleName;
            return type + text + (name != null ? " " + name : "") + (view.IsEnabled ? "" : " [disabled]") + (view.IsSelectedForDisplay ? " [selected]" : "");
        }

        private static bool Labelled(View view, string label)
        {
            return view.DisplayText == label || view.Name == label || view.StyleName == label;
        }

        private static void Click(string label)
        {
            var button = Window.Instance.TouchableViews().OfType<Button>().FirstOrDefault(view => view.IsEnabled && Labelled(view, label));
            if (button == null)
            {
                Console.WriteLine("nothing to click: " + label);
                return;
            }
            button.Click();
        }
    }
}
