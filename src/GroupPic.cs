/*
 * Maps a group type and a numeric ID to the path of a member badge image.
 */
using System;
using System.Web;

public class GroupPic
{
    public GroupPic()
    {
    }
    public string GetGroupPic(string Type, int ID)
    {
        string Pic="";
        // Type is compared case-sensitively. Any Type other than "User" or "Manager" returns the
        // empty string.
        if (Type == "User")
        {
            #region 根据用户组来返回图片
            // ID 1 has no case, so it falls to the default along with any unknown ID and gets the
            // same General image as 0. For example, ID 4 gives Gold.png.
            switch (ID)
            {
                case 0:
                    Pic = "~/images/Memder/General.png";
                    break;
                case 2:
                    Pic = "~/images/Memder/Store.png";
                        break;
                case 3:
                    Pic = "~/images/Memder/Silver.png";
                    break;
                case 4:
                    Pic = "~/images/Memder/Gold.png";
                        break;
                case 5:
                    Pic = "~/images/Memder/Diamond.png";
                        break;
                default:
                    Pic = "~/images/Memder/General.png";
                    break;
            }
            #endregion
        }
        else if (Type == "Manager")
        {
            // Managers get one image regardless of ID.
            Pic = "~/images/Memder/Manager.jpg";
        }
        return Pic ;
    }
}
