/*
 * Sets the notification tutorial card's two texts and runs a looping frame animation on its image.
 * The constructor fills the texts, then starts StartAnimation once. StartAnimation steps forward
 * and back through thirty drawables via SetImage, then calls itself again until the hosting
 * activity is destroyed. The only shared state is the layout in li, whose Context is cast to
 * Activity for that check.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Widget;

namespace MyPath.Activities.Tutorial
{
    public class Notification_Tutorial_ViewControl
    {
        /// <summary>
        /// Kept after construction so each animation cycle can reach the hosting activity through
        /// the layout's Context; the cast there requires that context to be an Activity.
        /// </summary>
        LinearLayout li;
        /// <summary>
        /// Expects a layout holding the views txt1, txt2 and img; any other layout makes
        /// FindViewById return nothing to set.
        /// </summary>
        public Notification_Tutorial_ViewControl(LinearLayout linear)
        {
            li = linear;

            li.FindViewById<TextView>(Resource.Id.txt1).Text= "Daily notification (new*)";
            li.FindViewById<TextView>(Resource.Id.txt2).Text = "You can receive your daily tasks as a notification every morning\nAccount > Daily notification";
            // The async void call hands control back here at its first await, so the constructor
            // finishes right after frame 1 is set and the loop keeps running on its own.
            StartAnimation(li.FindViewById<ImageView>(Resource.Id.img));
        }

        /// <summary>
        /// Plays frames 1 to 30 at about 40 ms each, holds for 3 s, plays them back to 1, waits 2.5
        /// s and starts again while its activity lives. The sleeps run on pool threads, so the
        /// awaits resume on the UI thread and the image is only touched there.
        /// </summary>
        async void StartAnimation(ImageView img)
        {
            // One full cycle lasts about 30 × 40 + 3000 + 30 × 40 + 2500 = 7900 ms, plus the time
            // each pool hop and UI resume takes.
            for (int i = 1; i <= 30; i++)
            {
                SetImage(i, img);
                await Task.Run(() => Thread.Sleep(40));
            }
            await Task.Run(() => Thread.Sleep(3000));
            // Frame 30 is already showing through the hold, so this pass's first step changes
            // nothing visible before stepping down to 1.
            for (int i = 30; i >= 1; i--)
            {
                SetImage(i, img);
                await Task.Run(() => Thread.Sleep(40));
            }
            await Task.Run(() => Thread.Sleep(2500));
            // Restarts with a fresh call instead of looping within this call, so each cycle begins
            // at frame 1; a destroyed activity's loop ends here.
            if (!((Activity)li.Context).IsDestroyed)
                StartAnimation(img);
        }

        /// <summary>
        /// Maps an index to its drawable by number: index 7 sets drop_down_image_7.
        /// </summary>
        void SetImage(int index, ImageView img)
        {
            switch (index)
            {
                case 1: img.SetImageResource(Resource.Drawable.drop_down_image_1); break;
                case 2: img.SetImageResource(Resource.Drawable.drop_down_image_2); break;
                case 3: img.SetImageResource(Resource.Drawable.drop_down_image_3); break;
                case 4: img.SetImageResource(Resource.Drawable.drop_down_image_4); break;
                case 5: img.SetImageResource(Resource.Drawable.drop_down_image_5); break;
                case 6: img.SetImageResource(Resource.Drawable.drop_down_image_6); break;
                case 7: img.SetImageResource(Resource.Drawable.drop_down_image_7); break;
                case 8: img.SetImageResource(Resource.Drawable.drop_down_image_8); break;
                case 9: img.SetImageResource(Resource.Drawable.drop_down_image_9); break;
                case 10: img.SetImageResource(Resource.Drawable.drop_down_image_10); break;
                case 11: img.SetImageResource(Resource.Drawable.drop_down_image_11); break;
                case 12: img.SetImageResource(Resource.Drawable.drop_down_image_12); break;
                case 13: img.SetImageResource(Resource.Drawable.drop_down_image_13); break;
                case 14: img.SetImageResource(Resource.Drawable.drop_down_image_14); break;
                case 15: img.SetImageResource(Resource.Drawable.drop_down_image_15); break;
                case 16: img.SetImageResource(Resource.Drawable.drop_down_image_16); break;
                case 17: img.SetImageResource(Resource.Drawable.drop_down_image_17); break;
                case 18: img.SetImageResource(Resource.Drawable.drop_down_image_18); break;
                case 19: img.SetImageResource(Resource.Drawable.drop_down_image_19); break;
                case 20: img.SetImageResource(Resource.Drawable.drop_down_image_20); break;
                case 21: img.SetImageResource(Resource.Drawable.drop_down_image_21); break;
                case 22: img.SetImageResource(Resource.Drawable.drop_down_image_22); break;
                case 23: img.SetImageResource(Resource.Drawable.drop_down_image_23); break;
                case 24: img.SetImageResource(Resource.Drawable.drop_down_image_24); break;
                case 25: img.SetImageResource(Resource.Drawable.drop_down_image_25); break;
                case 26: img.SetImageResource(Resource.Drawable.drop_down_image_26); break;
                case 27: img.SetImageResource(Resource.Drawable.drop_down_image_27); break;
                case 28: img.SetImageResource(Resource.Drawable.drop_down_image_28); break;
                case 29: img.SetImageResource(Resource.Drawable.drop_down_image_29); break;
                case 30: img.SetImageResource(Resource.Drawable.drop_down_image_30); break;
                // Indexes outside 1 to 30, such as 0 or 31, leave the current image in place.
                default:
                    break;
            }
        }        

    }
}
