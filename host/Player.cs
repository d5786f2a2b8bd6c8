// The player's part: reads a line, does what a player would (press a screen's button by calling its
// public handler, type into a field, wait), runs the frames that follow, and prints the open
// screens with their texts and values on request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using DraviBex.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public class Player
	{
		private const float SettleSeconds = 1f;
		private readonly TextWriter _output;

		public Player(TextWriter output)
		{
			_output = output;
		}

		/// <summary>
		/// Does one line; false once the player quits.
		/// </summary>
		public bool Do(string line)
		{
			var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				return true;
			try
			{
				switch (words[0])
				{
					case "screens":
						PrintScreens();
						break;
					case "click":
						Click(words[1], words.Length > 2 ? words[2] : null);
						break;
					case "type":
						Type(words[1], words.Length > 2 ? words[2] : string.Empty);
						break;
					case "wait":
						HeadlessPlayer.Advance(float.Parse(words[1], CultureInfo.InvariantCulture));
						break;
					case "quit":
						return false;
					default:
						_output.WriteLine("? commands: screens | click Type.Method [args] | type Type.field text | wait seconds | quit");
						break;
				}
			}
			catch (Exception e)
			{
				var error = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				_output.WriteLine("! " + error.GetType().Name + ": " + error.Message);
			}
			return true;
		}

		private static IEnumerable<Component> LiveComponents()
		{
			return HeadlessPlayer.Roots.ToList().SelectMany(root => root.GetComponentsInChildren<Component>(true));
		}

		private static Component Find(string typeName)
		{
			var found = LiveComponents().Where(c => c.GetType().Name == typeName).ToList();
			return found.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? found.FirstOrDefault()
				?? throw new ArgumentException("no " + typeName + " in the game");
		}

		private void Click(string target, string arguments)
		{
			var dot = target.LastIndexOf('.');
			var component = Find(target.Substring(0, dot));
			var name = target.Substring(dot + 1);
			var values = arguments == null ? new string[0] : arguments.Split(' ');
			var method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
				.First(m => m.Name == name && m.GetParameters().Length == values.Length);
			var parameters = method.GetParameters().Select((p, i) => Convert(values[i], p.ParameterType)).ToArray();
			var result = method.Invoke(component, parameters);
			HeadlessPlayer.Advance(SettleSeconds);
			_output.WriteLine("ok" + (result != null ? " -> " + result : string.Empty));
		}

		private static object Convert(string value, System.Type type)
		{
			if (type.IsEnum)
				return Enum.Parse(type, value);
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		private void Type(string target, string text)
		{
			var dot = target.LastIndexOf('.');
			var component = Find(target.Substring(0, dot));
			var field = component.GetType().GetField(target.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			var input = field.GetValue(component);
			var inputField = input as InputField;
			if (inputField != null)
				inputField.text = text;
			else
				((TMP_InputField)input).text = text;
			HeadlessPlayer.Advance(SettleSeconds);
			_output.WriteLine("ok");
		}

		private void PrintScreens()
		{
			var gui = ContainerHolder.Container.Resolve<Gui>();
			foreach (var screen in gui.VisibleScreens)
			{
				_output.WriteLine("== " + screen.GetType().Name);
				Print(screen.transform, 1);
			}
		}

		private void Print(Transform node, int depth)
		{
			if (!node.gameObject.activeSelf)
				return;
			var values = new List<string>();
			foreach (var component in node.GetComponentsInChildren<Component>(true).Where(c => c.transform == node))
			{
				var text = component as Text;
				var tmp = component as TMP_Text;
				var slider = component as Slider;
				var toggle = component as Toggle;
				var inputField = component as InputField;
				var tmpInput = component as TMP_InputField;
				if (text != null && !string.IsNullOrEmpty(text.text))
					values.Add("\"" + text.text + "\"");
				else if (tmp != null && !string.IsNullOrEmpty(tmp.text))
					values.Add("\"" + tmp.text + "\"");
				else if (slider != null)
					values.Add("slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
				else if (toggle != null)
					values.Add(toggle.isOn ? "[x]" : "[ ]");
				else if (inputField != null)
					values.Add("input \"" + inputField.text + "\"");
				else if (tmpInput != null)
					values.Add("input \"" + tmpInput.text + "\"");
			}
			if (values.Count > 0)
				_output.WriteLine(new string(' ', depth * 2) + node.name + ": " + string.Join(", ", values));
			for (var i = 0; i < node.childCount; i++)
				Print(node.GetChild(i), values.Count > 0 ? depth + 1 : depth);
		}
	}
}
