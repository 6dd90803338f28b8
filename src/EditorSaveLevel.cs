/*
 * Builds a fixed grid of 150 save-slot buttons each time this object is enabled, after clearing
 * the old ones. Slots whose zero-padded file already exists turn blue, and the open level's slot
 * turns yellow. Each button is named with its plain slot number, which ButtonSaveLoad.SaveOk
 * parses as the level to save to.
 */
using UnityEngine;
using System.IO;

public class EditorSaveLevel : MonoBehaviour 
{

	public GameObject Buttons;



	void OnEnable () {

		foreach(Transform child in Buttons.GetComponentsInChildren<Transform>())
		{
			if (child.name != "Buttons"){
				Destroy(child.gameObject);
			}
		}


		string filePath = Application.persistentDataPath +"/levels/";         

		if (!Directory.Exists(filePath)){
			Directory.CreateDirectory(filePath);
		}
		
			
		int posX = -300;
		int posY = 235;
		for (int i = 1; i <= 150; i++) 
		{	
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/Editor/prefab_SaveLevelButton"));
			
			obj.transform.parent = Buttons.transform;
			obj.transform.localPosition = new Vector3(posX,posY,0);

			// Pads the slot number to three digits to match the file name, e.g. 7 becomes
			// "007.txt" and 42 becomes "042.txt".
			if (File.Exists(filePath+(i<10?"00"+i.ToString():i<100?"0"+i:i.ToString())+".txt")){
				obj.GetComponent<tk2dSlicedSprite>().SetSprite("base_blue");
			}

			if (CardBoard.instance.Level == i){
				obj.GetComponent<tk2dSlicedSprite>().SetSprite("base_yellow");
			}

			obj.name = i.ToString();
			obj.GetComponentInChildren<TMPro.TextMeshPro>().text = i.ToString();


			posX += 38;
			if (posX > 300){
				posX = -300;
				posY -= 35;
			}
		}
		
	}
}
