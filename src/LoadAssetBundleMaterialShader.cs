/*
 * Bundles are queued with AddAssetBundleToLoad, then StartLoad loads every Material from them.
 * Each material's shader is replaced by the one Shader.Find returns for the same name, with a
 * warning when none is found. Init clears both static lists; without it, a repeated StartLoad
 * processes the earlier materials again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class LoadAssetBundleMaterialShader {
	
	private static List<AssetBundle> m_AssetBundleList = new List<AssetBundle>();	
	
	private static List<UnityEngine.Object> m_ObjList = new List<UnityEngine.Object>();	
	
	public static void Init()
	{
		m_AssetBundleList.Clear();
		m_ObjList.Clear();
	}

	public static void AddAssetBundleToLoad(AssetBundle ab)
	{
		m_AssetBundleList.Add( ab);
	}

	public static void StartLoad()
	{
		foreach(AssetBundle item in m_AssetBundleList)
		{	  
			// Null entries are skipped instead of throwing.
			if(null == item)
				continue;
			
			UnityEngine.Object[] objs = item.LoadAllAssets(typeof(Material));

			if(objs.Length > 0)
			   m_ObjList.AddRange(objs.ToList());
		}
		
		LoadMaterialsShader();
	}
	
	private static void LoadMaterialsShader()
	{
		if(m_ObjList.Count <= 0)
			return;
		
		foreach(Material mtrl in m_ObjList)
		{
			string shadername = mtrl.shader.name;
			Shader shd = Shader.Find(shadername);
			
			if(shd != null)
			{
				mtrl.shader = shd;
			}
			else 
			{
				Debug.LogWarning("unable to refresh shader: " + shadername + " in material "+mtrl.name);
			}
			
		}
	}
}
