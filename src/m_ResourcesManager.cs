/*
 * Loads assets with Resources.Load from fixed folders, by name or numeric id. The as cast returns
 * null when the asset is missing or of another type.
 */
using UnityEngine;

public class m_ResourcesManager
{
		private const string TEXTURE_PATH = "Textures/";
		private const string FISH_PREFAB_PATH = "Prefabs/Charactors/";
		private const string PREFAB_PATH = "Prefabs/";
		private const string MATERIAL_PATH = "Materials/";
		private const string FISH_GROUP_WITH_OUT_ANIMATION_PATH = "Prefabs/FishGroupWithOutAnimation/";

		public static Texture2D LoadTexture (string name)
		{
				return Resources.Load (TEXTURE_PATH + name) as Texture2D;
		}

		public static Material LoadMaterial (string name)
		{
				return Resources.Load (MATERIAL_PATH + name) as Material;
		}

		public static GameObject LoadCharactorModel (int id)
		{
				// For example, id 1001 loads "Prefabs/Charactors/1001".
				return Resources.Load (FISH_PREFAB_PATH + id.ToString ()) as GameObject;
		}

		public static GameObject LoadFishGroupWithOutAnimation (int ID)
		{
			return Resources.Load (FISH_GROUP_WITH_OUT_ANIMATION_PATH + ID.ToString ()) as GameObject;
		}

		public static GameObject LoadPrefab (string name)
		{
				return Resources.Load (PREFAB_PATH + name) as GameObject;
		}
		
}
