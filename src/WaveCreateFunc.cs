// 创建一波敌人
public delegate void WaveCreateFunc(Wave wave);
