using System;

using NeoTabControlLibrary.Design;

namespace RDS.Protocols
{
    #region Immediate Enums

    /// <summary>
    /// Success is the first member, so any default-initialized state already equals Success.
    /// </summary>
    public enum ProtocolOperationState
    {
        Success,
        Failure
    }

    /// <summary>
    /// Zawiera wartości określające jak widok podsumowania powinien reagować na ponowne 
    /// wywołanie CmdRun bezpośrednio po sobie.
    /// </summary>
    enum EnCmdRunExtra
    {
        /// <summary>
        /// Widok podsumowania nie reageje na żadne poprzednie wywołania.
        /// </summary>
        None,
        /// <summary>
        /// */*C1*/*
        /// </summary>
        CommonC1,
        /// <summary>
        /// */*C0*/* 
        /// </summary>
        CommonC0
    }

    /// <summary>
    /// Zawiera stałe tekstowe używane w procesie raportowania operacji komend.
    /// </summary>
    struct TEXTY
    {
        /// <summary>
        /// Zawiera stałe tekstowe używane w widoku podsumowania wymiany danych oraz widoku zapisu danych.
        /// </summary>
        public struct Cat
        {
            /// <summary>
            /// Zdarzenie żądania usługi.
            /// </summary>
            public const String REQUEST = "REQUEST";

            /// <summary>
            /// Zdarzenie odpowiedzi na żądanie usługi.
            /// </summary>
            public const String RESPONSE = "RESPONSE";

            /// <summary>
            /// Dane żądania lub odpowiedzi dotyczące komendy.
            /// </summary>
            public const String COMMAND = "COMMAND";

            /// <summary>
            /// Dane żądania lub odpowiedzi dotyczące parametru.
            /// </summary>
            public const String PARAMETERS = "PARAMETERS";

            /// <summary>
            /// Dane odpowiedzi usługi.
            /// </summary>
            public const String ResponseResult = "RESPONSE RESULT";

            /// <summary>
            /// Wystąpił wyjątek.
            /// </summary>
            public const String Exception = "ERROR";

            /// <summary>
            /// Komunikat.
            /// </summary>
            public const String Message = "MESSAGE";
        }

        /// <summary>
        /// Display labels shown beside values. Unlike the Cat constants, these use mixed case.
        /// </summary>
        public struct Disp
        {
            public const String Command = "Command";
            public const String Tare = "Tare";
            public const String Threshold = "Threshold";
            /// <summary>
            /// ResponseState and ErrorMessage contain a space, so any code matching these labels as
            /// text must keep it.
            /// </summary>
            public const String ResponseState = "Response State";
            public const String ErrorMessage = "Error Message";
            public const String Platform = "Platform";
        }
    }

    #endregion



}
