/*
 * Starts the articy flow player on this GameObject, and through its callbacks logs the text of
 * each paused node and of every branch target to the console and to an on-screen list. Play
 * resumes one second after each pause. Four or more touches, or the A key, destroy the object.
 */
using System;
using System.Collections.Generic;
using Articy.Mendel;
using Articy.Unity;
using UnityEngine;
using TalvaTix;
using TalvaTix.Mobile;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DrarenixDebugPlayADialog : MonoBehaviour, IArticyFlowPlayerCallbacks
{
    ArticyFlowPlayer flowPlayer;
    

    List<string> loggeds = new List<string>();
    void Update()
    {
        if (Input.touchCount > 3 ||Input.GetKeyDown(KeyCode.A))
        {
            Destroy(gameObject);    
        }
    }
    
    

    void Start()
    {
        flowPlayer = GetComponent<ArticyFlowPlayer>();
        flowPlayer.Play();
    }
    
    public void OnFlowPlayerPaused(IFlowObject aObject)
    {
        Log("OnFlowPlayerPaused " +IFlowThingToString(aObject));
        // Invoke finds the method by its name, so renaming Continuetinh without changing this
        // string stops the flow from resuming.
        Invoke("Continuetinh",1f);
    }

    /// <summary>
    /// DialogueFragment is tried before FlowFragment. Anything else, null included, comes back as
    /// CANT: followed by the object.
    /// </summary>
    private string IFlowThingToString(IFlowObject inobj)
    {
        DialogueFragment dialogueFragment = (inobj as DialogueFragment);
        if (dialogueFragment != null)
        {
            return dialogueFragment.Text;
        }
        FlowFragment flowThing = (inobj as FlowFragment);
        
        if (flowThing != null)
        {
            return flowThing.Text;
        }

        return "CANT:" + inobj;
    }

    void Continuetinh()
    {
        flowPlayer.Play();
    }
    
    
    public void OnBranchesUpdated(IList<Branch> aBranches)
    {
        Log("OnBranchesUpdated");
        foreach (var _branch in aBranches)
        {
            Log("\ttarg:"+ IFlowThingToString(_branch.Target));
        }
        Log(String.Empty);
       
    }

    private void Log(string inStr)
    {
        Debug.Log("DrarenixDebugPlayADialog " + inStr);
        // The list only grows, so OnGUI redraws every line logged since the object started.
        loggeds.Add(inStr);
    }

    void OnGUI()
    {
        foreach (var _logged in loggeds)
        {
            GUILayout.Label(_logged);
        }
        
    }
}
