using UnityEngine;

//=================================
// 分享类的基类
//=================================
public class AlralioShareBase:IAlralioShare
{
    //-------------------
    // 成员函数
    //-------------------
    // 打开
    public void Open(string title, string content, string url, string imagePath)
    {
    }

    // 初始化
    public void Init(AlralioChlCfg cfg, AlralioShareInitParams p)
    {

    }

    // 释放
    public void Free()
    {
    }
}
