/*
 * Rebuilds the load-level button grid each time this object is enabled. It first removes the
 * previous buttons, then lists every .txt file in the levels folder under persistent data and
 * creates one button per file, named and labelled with the file's base name. The currently open
 * level's button is drawn yellow and the rest blue. ButtonSaveLoad.LoadLevel later parses that
 * button name back into a level number.
 */
using UnityEngine;
using System.IO;

public class EditorLoadLevel : MonoBehaviour {

	public GameObject Buttons;

	void OnEnable () 
	{
		foreach(Transform child in Buttons.GetComponentsInChildren<Transform>())
		{
			// GetComponentsInChildren also returns the container itself, so it is skipped by its
			// name.
			if (child.name != "Buttons")
			{
				Destroy(child.gameObject);
			}
		}


		string filePath = Application.persistentDataPath +"/levels/";         

		if (!Directory.Exists(filePath)){
			Directory.CreateDirectory(filePath);
		}
		
		Debug.Log(filePath);
		
		DirectoryInfo dir = new DirectoryInfo(filePath);
		FileInfo[] info = dir.GetFiles("*.txt");
		
		int posX = -300;
		int posY = 235;
		foreach (FileInfo f in info) {
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/Editor/prefab_LoadLevelButton"));
			obj.transform.parent = Buttons.transform;
			obj.transform.localPosition = new Vector3(posX,posY,0);

			string level = Path.GetFileNameWithoutExtension(f.Name);
			obj.GetComponent<tk2dSlicedSprite>().SetSprite("base_blue");

			// Each file's base name must be an integer, because int.Parse throws on any other
			// name.
			if (CardBoard.instance.Level == int.Parse(level)){
				obj.GetComponent<tk2dSlicedSprite>().SetSprite("base_yellow");
			}


			obj.name = level;
			obj.GetComponentInChildren<TMPro.TextMeshPro>().text = level;


			// Buttons sit 38 units apart, so 16 fit in a row (x from -300 to 270); the 17th wraps
			// to -300 and drops 35 units.
			posX += 38;
			if (posX > 300){
				posX = -300;
				posY -= 35;
			}

			Debug.Log( f.FullName );
		}

	}
}
