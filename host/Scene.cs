using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds what the game's scene would hold: one root object per GameReference slot with the
    /// slot's component, plus GameResource, GameResourceSound and FixUI beside GameControl. The
    /// engine stand-in adds the blank placeholders. Tests and the start both use it.
    /// </summary>
    public static class Scene
    {
        /// <summary>The component that the scene places in a slot whose declared type is a base.</summary>
        static readonly Dictionary<string, Type> _slotTypes = new Dictionary<string, Type>
        {
            { "TitleDialog", typeof(GameTitleDialog) },
        };

        /// <summary>The kind that the scene gives the dialog of a slot, where two slots share one class.</summary>
        static readonly Dictionary<string, PresentDialogType> _slotKinds = new Dictionary<string, PresentDialogType>
        {
            { "InfoDialog", PresentDialogType.STARTER },
            { "PresentFirstDialog", PresentDialogType.FIRST },
        };

        /// <summary>A fresh world on the data folder, with the roots built, laid out and awakened.</summary>
        public static GameReference Start(string dataPath)
        {
            EngineHost.Reset(dataPath);
            ResetStatics();

            var reference = EngineHost.AddRoot("GameReference", typeof(GameReference)).GetComponent<GameReference>();
            foreach (var field in typeof(GameReference).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type type;
                if (!_slotTypes.TryGetValue(field.Name, out type)) type = field.FieldType;
                var root = EngineHost.AddRoot(field.Name, type);
                if (field.Name == "Game") root.AddComponent(typeof(Mivera.FixUI));
                field.SetValue(reference, root.GetComponent(type));
                PresentDialogType kind;
                if (_slotKinds.TryGetValue(field.Name, out kind))
                {
                    typeof(GameInfoDialog).GetField("_type", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(field.GetValue(reference), kind);
                }
            }
            EngineHost.AddRoot("GameResource", typeof(GameResource));
            EngineHost.AddRoot("GameResourceSound", typeof(GameResourceSound));

            Layout.Build(reference);
            EngineHost.FillPlaceholders();
            EngineHost.Awaken();
            return reference;
        }

        /// <summary>A screen point at the end of a tap: `@X,Y`.</summary>
        static readonly Regex _point = new Regex(@"@(-?\d+(?:\.\d+)?),(-?\d+(?:\.\d+)?)$");

        /// <summary>
        /// A tap as a finger or a key gives it, then a second of frames: `Type[@Name].Method[=arg,...]`
        /// as a bound button delivers it; with `@X,Y` at its end, a press at that screen point for the
        /// second (Input reports it, a PointerEventData parameter gets it), released afterwards;
        /// `@X,Y` alone, only the press; `key:Name`, a key down for one frame.
        /// </summary>
        public static object Tap(string tap)
        {
            object result = null;
            Vector2? point = null;
            if (tap.StartsWith("key:", StringComparison.Ordinal))
            {
                KeyCode key;
                if (Enum.TryParse(tap.Substring(4), out key)) EngineHost.PressKey(key);
                else Debug.LogError("Tap: no key " + tap.Substring(4));
            }
            else
            {
                Match m = _point.Match(tap);
                if (m.Success)
                {
                    point = new Vector2(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
                    tap = tap.Substring(0, m.Index);
                    EngineHost.Press(point.Value);
                }
                if (tap.Length > 0 || point == null)
                {
                    int eq = tap.IndexOf('=');
                    string target = eq < 0 ? tap : tap.Substring(0, eq);
                    string[] args = eq < 0 ? new string[0] : tap.Substring(eq + 1).Split(',');
                    result = EngineHost.Tap(target, args, point);
                }
            }
            if (point == null)
            {
                EngineHost.RunSeconds(1f);
                return result;
            }
            // The finger lifts for the second's last frame, so the next tap's press is a new one.
            EngineHost.RunSeconds(1f - EngineHost.FrameStep);
            EngineHost.Release();
            EngineHost.RunFrame();
            return result;
        }

        /// <summary>The app goes to the background, as a phone sends it before closing it, then quits.</summary>
        public static void Quit()
        {
            EngineHost.ApplicationPause(true);
            EngineHost.Quit();
        }

        /// <summary>
        /// What a new process would start with: the game's singletons, static events and cached
        /// engine objects of the last run are let go.
        /// </summary>
        static void ResetStatics()
        {
            foreach (var type in typeof(GameReference).Assembly.GetTypes())
            {
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    if (t.IsGenericTypeDefinition || t.ContainsGenericParameters) continue;
                    foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsLiteral || f.IsInitOnly) continue;
                        bool singleton = f.Name == "_instance" && t.IsGenericType;
                        if (singleton || typeof(Delegate).IsAssignableFrom(f.FieldType)
                            || typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)
                            || typeof(DG.Tweening.Tween).IsAssignableFrom(f.FieldType))
                        {
                            f.SetValue(null, null);
                        }
                    }
                }
            }
        }
    }
}
