using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Needs a UI Text on the same GameObject, otherwise GetComponent returns null.
/// </summary>
public class VersionGet : MonoBehaviour {
	
	// Use this for initialization
	void Start()
    {
        GetComponent<Text>().text = "version " + Application.version;
    }
}
