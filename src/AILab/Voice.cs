/*
 * Picks one random voice clip for a game event or for a card number. A static table, filled once
 * by the first constructor, maps short keys to Resources paths. GetVoiceAudio builds a list of
 * candidate keys from the event type and target, or from the card's rank. GetAudio chooses one key
 * and one clip under its path and returns it as a one-element array. Combine instead loads clips
 * by full path, one per entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AILab
{
    public class Voice
    {

        /// <summary>
        /// Shared by every instance. Card keys are ranks written as strings, with "1" pointing at
        /// the a path and "j", "q", "k" standing for 11 to 13.
        /// </summary>
        static Dictionary<string, string> listUrlAudio = new Dictionary<string, string>();
        private CharacterType myType;
        public Voice()
        {
            // A second fill would throw on the first duplicate Add, so later instances skip it.
            if (listUrlAudio.Count > 0) return;
            //la bai

            listUrlAudio.Add("3", "Voice/KeuLoaiBai/2-A/3");
            listUrlAudio.Add("4", "Voice/KeuLoaiBai/2-A/4");
            listUrlAudio.Add("5", "Voice/KeuLoaiBai/2-A/5");
            listUrlAudio.Add("6", "Voice/KeuLoaiBai/2-A/6");
            listUrlAudio.Add("7", "Voice/KeuLoaiBai/2-A/7");
            listUrlAudio.Add("8", "Voice/KeuLoaiBai/2-A/8");
            listUrlAudio.Add("9", "Voice/KeuLoaiBai/2-A/9");
            listUrlAudio.Add("10", "Voice/KeuLoaiBai/2-A/10");
            listUrlAudio.Add("j", "Voice/KeuLoaiBai/2-A/j");
            listUrlAudio.Add("q", "Voice/KeuLoaiBai/2-A/q");
            listUrlAudio.Add("k", "Voice/KeuLoaiBai/2-A/k");
            listUrlAudio.Add("1", "Voice/KeuLoaiBai/2-A/a");
            listUrlAudio.Add("2", "Voice/KeuLoaiBai/2-A/2");
            listUrlAudio.Add("at", "Voice/KeuLoaiBai/2-A/at");
            listUrlAudio.Add("ka", "Voice/KeuLoaiBai/2-A/ka");
            listUrlAudio.Add("qi", "Voice/KeuLoaiBai/2-A/qi");

            listUrlAudio.Add("bi_chat", "Voice/BiChat");
            listUrlAudio.Add("chat_bai", "Voice/ChatBai");
            listUrlAudio.Add("cuoi", "Voice/Cuoi");
            listUrlAudio.Add("ngu_nguoi", "Voice/NguNguoi");
            listUrlAudio.Add("ui_gioi_cuoi", "Voice/UiGioiCuoi");
            listUrlAudio.Add("nghi_lau", "Voice/NghiLau");
            listUrlAudio.Add("lao", "Voice/Lao");
        }
        /// <summary>
        /// A null event returns null. AnBai and GuiBai share one target switch. Types with no case
        /// here, such as NanQua and TaoCoHang, leave the list empty and so return null. So do
        /// targets other than 1 or 2 where target is checked.
        /// </summary>
        public AudioClip[] GetVoiceAudio(EventHit e)
        {
            if (e == null)
                return null;
            List<string> types = new List<string>();
            types.Clear();
            switch (e.type)
            {
                case ActionType.KinhNgac:
                    types.Add("bi_chat");
                    break;
                case ActionType.NghiLau:
                    switch (e.target)
                    {
                        case 1:
                            types.Add("lao");
                            break;
                        case 2:
                            types.Add("nghi_lau");
                            break;
                    }
                    break;
                // U ignores target and draws one of three keys, each with one chance in three.
                case ActionType.U:
                    types.Add("ngu_nguoi");
                    types.Add("cuoi");
                    types.Add("lao");
                    break;
                case ActionType.AnBai:
                case ActionType.GuiBai:
                    switch (e.target)
                    {
                        case 1:
                            types.Add("chat_bai");
                            types.Add("ngu_nguoi");
                            types.Add("cuoi");
                            types.Add("lao");
                            types.Add("ui_gioi_cuoi");
                            break;
                        case 2:
                            types.Add("bi_chat");
                            break;
                    }
                    break;
                case ActionType.ThoiHang:
                    switch (e.target)
                    {
                        case 1:
                            types.Add("bi_chat");
                            break;
                        case 2:
                            types.Add("ngu_nguoi");
                            types.Add("cuoi");
                            types.Add("ui_gioi_cuoi");
                            break;
                    }
                    break;


                case ActionType.VoDoi:
                    types.Add("ngu_nguoi");
                    types.Add("lao");
                    types.Add("chat_bai");
                    break;
                case ActionType.HaPhom:
                    types.Add("ngu_nguoi");
                    types.Add("cuoi");
                    types.Add("chat_bai");
                    types.Add("lao");
                    types.Add("ui_gioi_cuoi");
                    break;
                case ActionType.TaiLuot:
                    types.Add("ngu_nguoi");
                    types.Add("cuoi");
                    types.Add("ui_gioi_cuoi");
                    break;

            }
            return GetAudio(types);
        }

        /// <summary>
        /// Uses the same numbering as Card.GetName: 40-43, 44-47 and 48-51 are J, Q and K, and
        /// anything else becomes rank laBai/4+1. For example, 0 gives "1" (the a clip) and 37 gives
        /// 9+1 = "10". Only 0 to 51 produce keys in the table; 52 gives "14", which the indexer in
        /// GetAudio rejects with KeyNotFoundException.
        /// </summary>
        public AudioClip[] GetVoiceAudio(int laBai)
        {

            List<string> types = new List<string>();
            types.Clear();
            if (laBai >= 40 && laBai <= 43)
            {
                types.Add("j");
            }
            else if (laBai >= 44 && laBai <= 47)
            {
                types.Add("q");
            }
            else if (laBai >= 48 && laBai <= 51)
            {
                types.Add("k");
            }
            else
                types.Add((laBai / 4 + 1).ToString());

            return GetAudio(types);
        }

        /// <summary>
        /// An empty list returns null. Otherwise one key is chosen uniformly, since Random.Range's
        /// int form excludes its upper bound. Every clip at that key's path is loaded, and one of
        /// them is returned wrapped in an array.
        /// </summary>
        public AudioClip[] GetAudio(List<string> types)
        {
            int typeCount = types.Count;
            if (typeCount == 0)
                return null;
            string typeName = types[UnityEngine.Random.Range(0, typeCount)];
            AudioClip[] clips = Resources.LoadAll<AudioClip>(listUrlAudio[typeName]);

            int count = clips.Length;
            int index = UnityEngine.Random.Range(0, count);
            return new AudioClip[] { clips[index] };

        }

        /// <summary>
        /// Loads each entry of ls as a full Resources path, keeping order and length.
        /// Resources.Load returns null for a path with no AudioClip, so such slots stay null.
        /// </summary>
        public AudioClip[] Combine(List<string> ls)
        {
            AudioClip[] res = new AudioClip[ls.Count];
            for (int i = 0; i < res.Length; i++)
            {
                res[i] = Resources.Load<AudioClip>(ls[i]);
            }
            return res;
        }
    }
}
