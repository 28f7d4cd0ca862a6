/*
 * Static wrapper that passes messages to Debug.Log while showLog is true.
 */
using UnityEngine;

public class Logger
{
    private static bool showLog = true;

    public static void Log(string message){
        if(showLog){
            Debug.Log(message);
        }
    }
}
