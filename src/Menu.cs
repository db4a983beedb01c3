/*
 * Wraps a panel's Animator IsOpen flag and adds small actions that deactivate the panel, set
 * GlobalVariables.lockMenu or open a bottle animation.
 */
using UnityEngine;

public class Menu : MonoBehaviour {
    public bool IsOpen
    {
        get {return animtor.GetBool("IsOpen");}
        set { animtor.SetBool("IsOpen", value);}
    }

    private Animator animtor;
    private CanvasGroup cancvasGroup;
    public void Awake()
    {
        animtor = GetComponent<Animator>();
        cancvasGroup = GetComponent<CanvasGroup>();

        RectTransform rect = GetComponent<RectTransform>();
        // Zeroing both offsets stretches the panel to fill its anchors.
        rect.offsetMin = rect.offsetMax = Vector2.zero;
    }

    public void ResetObject()
    {
        gameObject.SetActive(false);
    }

    public void LockGUI()
    {
        GlobalVariables.lockMenu = true;
    }

    public void UnlockGUI()
    {
        GlobalVariables.lockMenu = false;
    }

    void Update()
    {
        
    }
    public void ShowPolishBottle()
    {
        // Only in mode LAKOVI; the Animator sits on the parent of bocica.
        if(ModeManager.mode=="LAKOVI")
            SC.menuManager.bocica.transform.parent.GetComponent<Animator>().SetBool("IsOpen", true);
    }
}
