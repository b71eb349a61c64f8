/*
 * Static gateway for scene changes. Every load overload forwards to the LoadLayer that registered
 * through setLayer, so loads only work once that layer has started.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scenes {

	private static LoadLayer _loadLayer;
	public static void setLayer(LoadLayer layer) {
		_loadLayer = layer;
	}

	//==================
	public static void load(string scene) {
		_loadLayer.startLoad (scene);
	}
	public static void load(string scene,string hint,int background) {
		// A null or empty hint is swapped for a random key from this list. Random.Range with int
		// bounds excludes the upper bound, so any of the 19 keys can be picked.
		if (hint == null || hint.Length == 0) {
			string[] texts = new string[]{"hint2","hint3","hint4","hint5","hint6","hint7","hint9","hint10","hint11","hint12","hint13","hint14","hint15","hint16","hint17","hint18","hint19","hint20","hint21",};
			hint = texts [Random.Range (0, texts.Length)];
		}

		_loadLayer.startLoad (scene,hint,background);
	}
	public static void load(string scene,List<iTask> tasks,int background) {
		_loadLayer.startLoad (scene,tasks,background);
	}
}
