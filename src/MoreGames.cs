/*
 * Opens the address held in DefaultLink through Application.OpenURL when Click is called.
 */
using UnityEngine;

public class MoreGames : MonoBehaviour {
    public string DefaultLink;

	void Start () {
        
	}
	
	void Update () {
	
	}

    public void Click() {
        Application.OpenURL(DefaultLink);
    }
}
