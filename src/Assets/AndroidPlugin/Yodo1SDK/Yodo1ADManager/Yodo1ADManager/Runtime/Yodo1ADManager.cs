/*
 * A plain [Serializable] data holder with public fields and no behavior, describing one platform
 * entry with its own flags.
 */
using System;
using UnityEngine;
using LitJson;

namespace IxteZa
{
    [Serializable]
    public class SettingItem
    {
        public string Name;         //平台名字
        public Int64 Index;         //平台所引
        public string Url;          //默认打开的地址
        public bool Enable;        //是否可用
        public bool Selected;      //当前默认选中的服务器
    }
}
