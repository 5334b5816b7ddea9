/*
 * Holds a player's profile, credentials and session, plus the User proto and a loaded avatar
 * sprite.
 */
using UnityEngine;
using bem;
using bem.proto;

public class UserModel {
    public User userProto;
    public string username = "";
    public string password = "";
    public long balance = 0;
    public string avatarUrl = "";
    public string screenname = "";
    public string session = "";
    public int gender = 0;
    public int vipLevel = 0;
    public int level = 0;
    public string experience = "";

    public Sprite spriteUrl = null;

    /// <summary>
    /// Returns every field, including password and session, to an empty string, zero or null.
    /// </summary>
    public void DoReset()
    {
        userProto = null;
        spriteUrl = null;
        username = password = avatarUrl = screenname = session = experience = "";
        balance = gender = vipLevel = level = 0;
    }
}
