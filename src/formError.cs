/*
 * Keeps a static reference to itself on Awake, and Show displays a given message as a dialog
 * through Utils.ShowDialog.
 */
using UnityEngine;
using TMPro;

public class formError : MonoBehaviour 
{
    public static formError instance;
    public TextMeshPro message;
	// Use this for initialization
    void Awake()
    {
        instance = this;        
    }

    void Update () 
    {
	
	}

    public void Show(string text)
    {
        message.text = text;
        Utils.ShowDialog(gameObject, 0, 1, true);
    }

}
