/*
 * Declares the one callback through which an implementer receives a message as a string.
 */
using System;

namespace NotificationClientLib
{
    public interface INotificationClient
    {
        void OnDataFromNotificationManager(String strMessage);
    }
}
