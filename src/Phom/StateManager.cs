/*
 * Asks the player to confirm leaving through a choice prompt, then fades out and loads the
 * previous level.
 */
using UnityEngine;

namespace Phom
{
    public class StateManager : Singleton<StateManager>
    {
        public void BackScene()
        {
            //When tap back button
            NotiBoard.OpenNotiChoosen("Bạn thật sự muốn thoát?", () =>
            {
                Singleton<ScreenFaderSingleton>.Instance.FadeAndLoadPreviousLevel();
            });

        }
    }
}  
