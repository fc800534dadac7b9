/*
 * Each click of the email button shows the email panel if it is hidden and hides it if it is
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasManager : MonoBehaviour {

    public Button Button_Email;

    public GameObject Function_Email;


    private void Start()
    {
        Button_Email.onClick.AddListener(Action_ControlEmail);
    }

    private void Update()
    {
        
    }


    private void Action_ControlEmail()
    {
        // This reads the panel's own active flag, so each click flips whatever state it is
        // currently in.
        if(Function_Email.active)
        {
            Function_Email.SetActive(false);
        }else
        {
            Function_Email.SetActive(true);
        }
    }
}
