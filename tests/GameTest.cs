using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a reset engine with its own empty save folder, and builds the objects its
/// job needs as a scene would hold them.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		UnityHost.Reset(Path.Combine(Path.GetTempPath(), "shark-tests", Guid.NewGuid().ToString("N")));
		UIRoot.list.Clear();
		Time.timeScale = 1f;
		m_GameManager.gameState = GameState.Start;
	}

	public void Dispose()
	{
		UnityHost.Reset();
	}

	protected static GameObject Make(string path, Transform parent = null)
	{
		foreach (string name in path.Split('/'))
		{
			Transform found = parent == null ? null : parent.Find(name);
			if (found == null)
			{
				found = new GameObject(name).transform;
				found.parent = parent;
			}
			parent = found;
		}
		return parent.gameObject;
	}

	protected static T Make<T>(string path, Transform parent = null) where T : Component
	{
		GameObject go = Make(path, parent);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// <summary>A tween as the editor leaves one that the code plays: disabled.</summary>
	protected static T Tween<T>(string path, Transform parent = null) where T : UITweener
	{
		T tween = Make<T>(path, parent);
		tween.enabled = false;
		return tween;
	}

	/// <summary>Sets a field as the editor would, [SerializeField] or public.</summary>
	protected static void Set(object target, string field, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null)
			{
				f.SetValue(target, value);
				return;
			}
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	protected static T Get<T>(object target, string field)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null)
				return (T)f.GetValue(target);
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	protected static void Click(GameObject button)
	{
		button.SendMessage("OnClick");
	}

	protected static void Click(Transform root, string path)
	{
		Click(root.Find(path).gameObject);
	}

	protected static void Frames(int count, float deltaTime = 0.02f)
	{
		for (int i = 0; i < count; i++)
			UnityHost.Step(deltaTime);
	}

	protected static void Escape()
	{
		UnityHost.PressKey(KeyCode.Escape);
		UnityHost.Step();
	}
}
