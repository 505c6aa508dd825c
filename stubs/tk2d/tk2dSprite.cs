// 2D Toolkit (有償の Unity プラグイン) の代役: 普通のスプライト。中身は tk2dBaseSprite。
public class tk2dSprite : tk2dBaseSprite
{
}
