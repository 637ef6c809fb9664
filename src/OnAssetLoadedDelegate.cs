using UnityEngine;


//资源加载完成调用
public delegate void OnAssetLoaded();
