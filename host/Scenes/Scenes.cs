// The scenes of the build by build index (scripts check these indices); each is built in code by
// the Create method of its own file in host/Scenes.
using UnityEngine;

public static class Scenes
{
    public static void RegisterAll()
    {
        Engine.RegisterScene(0, "Loading", LoadingScene.Create);
        Engine.RegisterScene(1, "MenuStart", MenuStartScene.Create);
        Engine.RegisterScene(2, "Play", PlayScene.Create);
        Engine.RegisterScene(3, "TestAI", TestAIScene.Create);
    }
}
