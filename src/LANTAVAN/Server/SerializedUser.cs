/*
 * Unity component holding a User record plus a string gift unlock time and an owned-character
 * array as serialized fields.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using LANTAVAN.Server.Local;
using UnityEngine;

namespace LANTAVAN.Server
{
    public class SerializedUser : MonoBehaviour
    {
        [SerializeField] public User localUser;

        [SerializeField] public String giftUnlockTime;
        [SerializeField] public ObscuredInt[] charactersOwned;
    }
}
