/*
 * Maps a game event to a random emotion sprite. A static table, filled once by the first
 * constructor, links short keys to Resources paths. GetEmotionSprite turns the event's type and
 * target into a list of candidate keys. GetSprite then picks one key at random, loads every sprite
 * under that key's path and returns one of them at random. An event whose type or target has no
 * case yields an empty list and a null result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace AILab
{
    public class Emotion
    {
        /// <summary>
        /// Shared by all instances. Every key named in GetEmotionSprite must be present here, or
        /// the dictionary indexer in GetSprite throws KeyNotFoundException.
        /// </summary>
        static Dictionary<string, string> listUrlSprite = new Dictionary<string, string>();
        private CharacterType myType;
        public Emotion()
        {
            // Dictionary.Add throws on a duplicate key, so only the first Emotion fills the table
            // and later ones return here.
            if (listUrlSprite.Count > 0) return;

            //vui
            listUrlSprite.Add("cuoi_mim", "Emotion/Vui/cuoi_mim"); //mim cười
            listUrlSprite.Add("girl_smile", "Emotion/Vui/girl_smile"); // cười
            listUrlSprite.Add("nham_hiem", "Emotion/Vui/nham_hiem"); //nham hiểm
            listUrlSprite.Add("nhe_rang", "Emotion/Vui/nhe_rang");// nhe răng

            listUrlSprite.Add("troll", "Emotion/Vui/troll");// troll
            listUrlSprite.Add("ye", "Emotion/Vui/ye");// vui vẻ

            //tuc

            listUrlSprite.Add("clgv", "Emotion/Tuc/clgv"); //clgv
            listUrlSprite.Add("dkm", "Emotion/Tuc/dkm");// kó mặt
            listUrlSprite.Add("fuck", "Emotion/Tuc/fuck");// fu
            listUrlSprite.Add("hay_doi_day", "Emotion/Tuc/hay_doi_day");// dơi dậy

            //ngacnhien
            listUrlSprite.Add("o_o", "Emotion/NgacNhien/o_o");// nhìn trừng
            listUrlSprite.Add("what_the_fuck", "Emotion/NgacNhien/what_the_fuck");// nhìn trừng

            //camlang
            listUrlSprite.Add("ngu", "Emotion/CamLang/ngu");/// nhìn một cách cam làng
            listUrlSprite.Add("nhin", "Emotion/CamLang/nhin");//  nhìn một cách cam làng

            //buon
            listUrlSprite.Add("meu", "Emotion/Buon/meu");/// buòn
            listUrlSprite.Add("nan", "Emotion/Buon/nan");//buồn
        }
        /// <summary>
        /// Returns null for a null event. KinhNgac, TaoCoHang and VoDoi ignore target. The other
        /// types choose their list by target, and a target with no case adds nothing.
        /// </summary>
        public Sprite GetEmotionSprite(EventHit e)
        {
            if (e == null)
                return null;
            List<string> types = new List<string>();
            types.Clear();
            switch (e.type)
            {
                case ActionType.KinhNgac:
                    types.Add("o_o");
                    types.Add("what_the_fuck");
                    break;
                case ActionType.NghiLau:
                    switch (e.target)
                    {
                        case 1:
                            types.Add("troll");
                            types.Add("nham_hiem");
                            types.Add("ye");
                            types.Add("nhe_rang");
                            break;
                        case 2:
                            types.Add("ngu");
                            types.Add("clgv");
                            types.Add("dkm");
                            break;
                    }
                    break;
                // For U, target 1 draws from the same four keys as NghiLau target 1, so their
                // order does not change the odds: each key has one chance in four.
                case ActionType.U:
                    switch (e.target)
                    {
                        case 1:
                            types.Clear();
                            types.Add("ye");
                            types.Add("troll");
                            types.Add("nhe_rang");
                            types.Add("nham_hiem");
                            break;
                        case 2:
                            types.Clear();
                            types.Add("what_the_fuck");
                            types.Add("fuck");
                            types.Add("hay_doi_day");
                            types.Add("clgv");
                            break;
                    }
                    break;
                case ActionType.NanQua:
                    switch (e.target)
                    {
                        case 1:
                            types.Clear();
                            types.Add("nan");
                            types.Add("meu");
                            types.Add("nhin");
                            break;
                    }
                    break;
                case ActionType.AnBai:
                    switch (e.target)
                    {
                        case 1:
                            types.Clear();
                            types.Add("troll");
                            types.Add("nham_hiem");
                            break;
                        case 2:
                            types.Clear();
                            types.Add("clgv");
                            types.Add("fuck");
                            types.Add("hay_doi_day");
                            types.Add("meu");
                            types.Add("nhin");
                            types.Add("what_the_fuck");
                            break;
                    }
                    break;
                case ActionType.ThoiHang:
                    switch (e.target)
                    {
                        case 1:
                            types.Clear();
                            types.Add("what_the_fuck");
                            types.Add("clgv");
                            types.Add("meu");
                            break;
                        case 2:
                            types.Clear();
                            types.Add("ye");
                            types.Add("troll");
                            types.Add("nham_hiem");
                            types.Add("nhe_rang");
                            break;
                    }
                    break;
                // These three types share one list per target, and target 3 is handled only here.
                case ActionType.GuiBai:
                case ActionType.HaPhom:
                case ActionType.TaiLuot:
                    switch (e.target)
                    {
                        case 1:
                            types.Clear();
                            types.Add("ye");
                            types.Add("troll");
                            types.Add("nham_hiem");
                            break;
                        case 2:
                            types.Clear();
                            types.Add("what_the_fuck");
                            types.Add("clgv");
                            types.Add("meu");
                            break;
                        case 3:
                            types.Clear();
                            types.Add("nhe_rang");
                            types.Add("o_o");

                            break;
                    }
                    break;
                // TaoCoHang always yields the nham_hiem key, so only the sprite chosen within that
                // path varies.
                case ActionType.TaoCoHang:
                    types.Clear();
                    types.Add("nham_hiem");
                    break;
                case ActionType.VoDoi:
                    types.Clear();
                    types.Add("ye");
                    types.Add("nhe_rang");
                    break;
            }
            return GetSprite(types);
        }

        /// <summary>
        /// Picks uniformly among the candidate keys, then uniformly among all sprites under that
        /// key's path. An empty list returns null without loading anything.
        /// </summary>
        public Sprite GetSprite(List<string> types)
        {
            int typeCount = types.Count;
            if (typeCount == 0)
                return null;
            // The int overload of Random.Range excludes its upper bound, so with three keys the
            // index is 0, 1 or 2.
            string typeName = types[UnityEngine.Random.Range(0, typeCount)];
            // LoadAll returns every Sprite found at that Resources path, so one key can stand for
            // several images. The path must hold at least one sprite for the pick below to have an
            // element.
            Sprite[] sprites = UnityEngine.Resources.LoadAll<Sprite>(listUrlSprite[typeName]);

            int count = sprites.Length;
            int index = UnityEngine.Random.Range(0, count);
            return sprites[index];

        }

    }
}
