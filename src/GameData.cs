/*
 * Static pose, position and alive flag that other scripts read and write.
 */
using UnityEngine;
public class GameData
{
    public static string playerPose = "t";
    public static int playerPosition = 0;
    public static bool vivo = true;
}
