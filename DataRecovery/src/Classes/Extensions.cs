/*
 * Holds one semicolon-separated wildcard filter of image and video file extensions.
 */
namespace DataRecovery.Classes
{
    public class Extensions
    {
      public const string extension = "*.gif;*.tif;*.bmp;*.jpg;*.jpeg;*.png;*.psd;*.wmf;*.cr2;*.dng;*.raf;*.erf;*.raw;*.nef;*.orf;*.avi;*.swf;*.mpg;*.mpeg;*.rm;*.wmv;*.mov;*.3gp;*.asf;*.mp4;*.m4v;*.flv";
    }
}
