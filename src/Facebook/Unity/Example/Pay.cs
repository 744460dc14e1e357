/*
 * Draws a product text field and a button that buys that product through the Facebook canvas
 * payment call, with the reply going to HandleResult.
 */
using UnityEngine;

namespace Facebook.Unity.Example
{
    internal class Pay : MenuBase
    {
        private string payProduct = string.Empty;

        public Pay() { }

        protected override void GetGui()
        {
            LabelAndTextField("Product: ", ref payProduct);

            if (Button("Call Pay"))
            {
                CallFBPay();
            }

            GUILayout.Space(10f);
        }

        private void CallFBPay()
        {
            FacebookDelegate<IPayResult> callback = new FacebookDelegate<IPayResult>(HandleResult);
            // Requests quantity 1 with the "purchaseitem" action and leaves every optional
            // argument null.
            FB.Canvas.Pay(payProduct, "purchaseitem", 1, null, null, null, null, null, callback);
        }
    }
}
