using UnityEngine;

public class GameManager : MonoBehaviour
{
    [SerializeField] private GameObject text;

    public bool doneBattery = false;
    public bool doneSequence = false;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The message is only ever switched on here; nothing shown hides it again if a goal later
        // resets.
        if(doneBattery && doneSequence) {
            text.SetActive(true);
        }
    }
}
