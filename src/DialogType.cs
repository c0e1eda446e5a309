/*
 * Enumerates five dialog kinds with implicit values zero through four.
 */
using UnityEngine;

public enum DialogType
{
    NET_CONN,
    STORE_ADFREE,
    STORE_SKIN,
    DELETE_CONFIRM,
    AUTH_CRED
}
