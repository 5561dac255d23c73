/*
 * Keeps a static registry of scene root objects by name, and shows or hides them through
 * DalrilinPopup and DalrilinOverlay. One instance with a non-empty scenesToPreLoad list loads each
 * listed scene additively, one per frame, and tracks progress in loaded and total. Instances with
 * an empty list register themselves and take a depth of loaded times -10. After preloading, the
 * first listed scene is activated.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DalrilinScene : MonoBehaviour
{
	static Dictionary<string, DalrilinScene> scenes = new Dictionary<string, DalrilinScene>();
	
	public string[] scenesToPreLoad;
    static bool preloaded;
    static int loaded;
    static int total;
	bool canDisable;
	
	public static float Progress
	{
		// With three scenes to preload, after the second step loaded is 2, so the progress is 2/3,
		// about 0.667.
		get { return (float) loaded / total; }
	}
	
	public static void Show(string scene)
	{
		if (DalrilinPopup.IsPopup(scene))
		{
			DalrilinPopup.Show(scene);
			DalrilinOverlay.Dim(scenes[scene].gameObject);
		}
		else
			DalrilinOverlay.FadeIn(scenes[scene].gameObject);
	}
	
	public static void ShowImmediate(string scene)
	{
		scenes[scene].gameObject.SetActive(true);
		Vector3 position = scenes[scene].transform.localPosition;
		// Scaling by (0,0,1) zeroes x and y but keeps the scene's z layer.
		position.Scale(new Vector3(0, 0, 1));
		scenes[scene].transform.localPosition = position;
		DalrilinOverlay.DimImmediate(scenes[scene].gameObject);
	}
	
	public static void Hide(string scene)
	{
		if (DalrilinPopup.IsPopup(scene))
		{
			DalrilinPopup.Hide(scene);
			DalrilinOverlay.Undim(scenes[scene].gameObject);
		}
		else
			DalrilinOverlay.FadeOut(scenes[scene].gameObject);
	}
	
	public static void Reload(string scene)
	{
		Application.LoadLevelAdditive(scene);
	}
	
	/// <summary>
	/// The static fields are shared by every instance, so only the first instance that wakes up
	/// with a list drives preloading. Later loaders only register.
	/// </summary>
	void Awake()
	{
		// register scenes immediately
		if (scenesToPreLoad.Length == 0) Register();
		
		// avoid invoking coroutine more than once
		if (!preloaded && scenesToPreLoad.Length > 0)
		{
            preloaded = true;
            total = scenesToPreLoad.Length;
			StartCoroutine(LoadCoroutine());
		}
	}
		
    void Start()
    {
        if (canDisable) gameObject.SetActive(false);
    }
	
	void Register()
	{
        // A name that registers again, for example after Reload, takes over the old instance's
        // position, and the old GameObject is destroyed.
        if (scenes.ContainsKey(name))
        {
            transform.localPosition = scenes[name].transform.localPosition;
            Destroy(scenes[name].gameObject);
            scenes[name] = this;
        }
        else
        {
            transform.localPosition = new Vector3(0, 0, loaded * -10);
            scenes.Add(name, this);
            // Only scenes that register while loaded exceeds 1 are deactivated in Start, so
            // earlier scenes stay active.
            if (loaded > 1) canDisable = true;
        }
	}
	
	IEnumerator LoadCoroutine()
	{
		for (int i = 0; i < scenesToPreLoad.Length; i++)
		{
			loaded++;
			
			// A scene that is already registered is not loaded again; it only gets moved to the
			// depth for its new place in the order.
			if (scenes.ContainsKey(scenesToPreLoad[i]))
				scenes[scenesToPreLoad[i]].transform.localPosition = new Vector3(0, 0, loaded * -10);
			else
				Application.LoadLevelAdditive(scenesToPreLoad[i]);
			
			yield return null;
		}
		
		if (scenesToPreLoad.Length > 0)
			scenes[scenesToPreLoad[0]].gameObject.SetActive(true);
	}
}
