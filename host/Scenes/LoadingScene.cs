// Scene "Loading" (build index 0): built in code with only the objects, fields and wiring its
// scripts use. It fades to the menu; FirebaseManager keeps itself across scenes from here.
using UnityEngine;

public static class LoadingScene
{
    public static void Create()
    {
        Build.Obj("Loading", null, typeof(Switcher), typeof(FaderCaller), typeof(CrashlyticsInit));
        Build.Add<FirebaseManager>("FirebaseManager", null);
    }
}
