/*
 * Relays a biometric check result to OnTouchIDFinished subscribers; at least one must be attached
 * before fireEvent runs.
 */
namespace RalriVio.Models
{
    public class TouchIDCallBack
    {
        public delegate void CallBack(bool result); 

        public event CallBack OnTouchIDFinished;

        public void fireEvent(bool res)
        {
            this.OnTouchIDFinished(res);
        }
    }
}
