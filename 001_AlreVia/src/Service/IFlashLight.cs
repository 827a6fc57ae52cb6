/*
 * Platform hook for the torch and screen brightness. The torch methods return a bool, and
 * brightness is read and set as a float level.
 */
namespace AlreVia.Service
{
    public interface IFlashLight
    {
        //Torchを有効
        bool TorchModeOn();

        //Torchを無効
        bool TorchModeOff();

        //Torch On,Offを切り替える
        bool TorchToggle();

        //現在の明るさを取得
        float GetBrightness();

        //明るさを指定
        void SetBrightness(float level);

        //明るさを最大にする
        void SetMaxBrightness();
    }
}
