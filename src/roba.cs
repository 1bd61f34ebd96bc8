/*
 * Reads four input actions by name and writes the shared GameData pose and position, which
 * NewBehaviourScript compares with its required pose each round. Pressing a pose other than the
 * current one switches to it. Pressing the current pose again shifts position, up for a and b,
 * down for c and d. Input stops affecting anything once GameData.vivo is false.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class roba : MonoBehaviour
{

    InputAction interactActionA;
    InputAction interactActionB;
    InputAction interactActionC;
    InputAction interactActionD;
    private void Start()
    {
        // Looked up once, by name, in the project-wide actions; the names must match the input
        // asset.
        interactActionA = InputSystem.actions.FindAction("posaA");
        interactActionB = InputSystem.actions.FindAction("posaB");
        interactActionC = InputSystem.actions.FindAction("posaC");
        interactActionD = InputSystem.actions.FindAction("posaD");
        
    }
    private void Update()
    {
        // Input is ignored after NewBehaviourScript sets vivo to false.
        if (GameData.vivo)
        {
            if (interactActionA.WasPerformedThisFrame()) {
                if (GameData.playerPose == "a")
                {
                    // Position has no bounds here; e.g. from pose t and position 0, pressing a
                    // three times gives pose a, then position 1, then 2.
                    GameData.playerPosition++;
                    Debug.Log("Key Pressed: a pos" + GameData.playerPosition);

                }
                else
                {
                    GameData.playerPose = "a";
                    Debug.Log("Key Pressed: a");
                }
                }


            // Each action is checked on its own, so two presses in one frame both apply, in the
            // order a, b, c, d.
            if (interactActionB.WasPerformedThisFrame()) {

                if (GameData.playerPose == "b")
                {
                    GameData.playerPosition++;
                    Debug.Log("Key Pressed: b pos" + GameData.playerPosition);

                }
                else
                {
                    GameData.playerPose = "b";
                    Debug.Log("Key Pressed: b");
                }
            }

            if (interactActionC.WasPerformedThisFrame()) {

                if (GameData.playerPose == "c")
                {
                    // c and d step down where a and b step up.
                    GameData.playerPosition-=1;
                    Debug.Log("Key Pressed: c pos" + GameData.playerPosition);

                }
                else
                {
                    GameData.playerPose = "c";
                    Debug.Log("Key Pressed: c");
                }
            }

            if(interactActionD.WasPerformedThisFrame()) {

                if (GameData.playerPose == "d")
                {
                    GameData.playerPosition -= 1;
                    Debug.Log("Key Pressed: d pos" + GameData.playerPosition);

                }
                else
                {
                    GameData.playerPose = "d";
                    Debug.Log("Key Pressed: d");
                }
            }
        }
    }
}
