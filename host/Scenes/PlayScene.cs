// Scene "Play": built in code with only the objects, fields and wiring its scripts use.
using UnityEngine;

public static class PlayScene
{
    public static void Create()
    {
        // Empty for now; later issues fill in this scene's objects.
    }
}
