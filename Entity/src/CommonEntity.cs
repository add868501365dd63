/*
 * Holds process-wide state as public static fields, so every reader and writer shares one copy
 * with no instance or locking. The Boolean flags start false and several strings start empty,
 * while the collections, rectangles and path strings have no initializer.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Entity
{
    public class CommonEntity
    {
        public static Boolean IsCahacterMapWindowOpen = false;

        public static Boolean IsPredictionWindowOpen = false;

        public static Boolean IsKeyboardLayoutWindowOpen = false;

        public static String Prefix = String.Empty;

        public static String keyboard = String.Empty;

        public static String Language = String.Empty;

        /// <summary>
        /// Has no initializer, so it is null until assigned; callers must fill it before any lookup
        /// or add.
        /// </summary>
        public static Dictionary<String, String> dictKeys;

        public static Dictionary<String, String> dictShortcutKeys;

        public static List<String> totalWordList;

        public static Dictionary<String, int> lastTypedWordList;

        //Window Position of Character Map Window.
        public static Rect CharacterMapWindowPos;

        //Window Position of Prediction Window.
        public static Rect PredictionWindowPos;

        public static Boolean bPredictionSelection = false;

        /// <summary>
        /// These path strings default to null rather than empty, unlike Prefix, keyboard or
        /// ProductName.
        /// </summary>
        public static String szConfigDir;
        
        public static String characterMapFile;
        
        public static String predictionFile;
        
        public static String userFavouriteFile;
        
        public static String wordCompleteFile;
        
        public static String wordOptionFile;
        
        public static String lastTypedWordsFile;
        
        public static String AppDataDirectory;

        public static String typedString;

        public static String RegistrationURL = String.Empty;

        public static String UpdateInstallationURL = String.Empty;

        public static String ProductName = String.Empty;
    }
}
