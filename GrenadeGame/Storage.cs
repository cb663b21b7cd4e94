/*
 * Keeps a five-entry high score table in an XML file on an XNA storage device. Device selection
 * and name entry run asynchronously through the Guide, so the work is driven by flags and one
 * shared IAsyncResult. Save and Load only raise requests and, when no connected device is known,
 * open the device selector. Update must be called each frame to finish the selector, write or read
 * the file, and retry when the Guide was already visible. AddScore records a score and starts a
 * load. Update then raises OnLoad, asks for a name unless one is known, and sorts and saves the
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.GamerServices;
using GrenadeGame.Camera;

namespace GrenadeGame
{
    class Storage
    {
        /// <summary>
        /// Device chosen through the selector. It is kept across calls, so later saves and loads
        /// skip the selector while it stays connected.
        /// </summary>
        StorageDevice device;
        /// <summary>
        /// Shared by the device selector and the keyboard input; each new request overwrites the
        /// previous one.
        /// </summary>
        IAsyncResult result;
        /// <summary>
        /// Marks a pending save. While it is set, Load does nothing and Update's load branch waits.
        /// </summary>
        bool GameSaveRequested;
        bool GameLoadRequested;
        bool NewDeviceRequested;
        /// <summary>
        /// Set when the Guide was already showing. Update then calls Save or Load again to reopen
        /// the selector.
        /// </summary>
        bool RetryDeviceSelection;
        bool NameRequested;
        bool NameAcquired;
        bool RetryNameAcquisition;
        InputHelper _input;
        List<PlayerData> _topScores = new List<PlayerData>();
        /// <summary>
        /// Entry for the score being submitted. A score of 0 means nothing is pending in Update.
        /// </summary>
        PlayerData _pData;

        public delegate void LoadDelegate(List<PlayerData> pData);
        public event LoadDelegate OnLoad;

        public Storage(InputHelper input)
        {
            _input = input;
            _pData = new PlayerData();
        }

        /// <summary>
        /// Builds a default table of five rows named Empty with score 0, then calls Save and Load.
        /// </summary>
        private void NewScores()
        {
            _topScores.Clear();
            PlayerData pd = new PlayerData();
            pd.name = "Empty";
            pd.score = 0;

            //prepopulate highscore list
            for (int i = 0; i < 5; i++)
            {
                _topScores.Add(pd);
            }

            Save();
            Load();
        }

        public void AddScore(int Score)
        {
            _pData.name = "SidMart Employee";
            _pData.score = Score;
            // If player one is signed in and is not a guest, the gamertag replaces the default
            // name, and NameAcquired lets Update skip keyboard entry.
            if (SignedInGamer.SignedInGamers[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One)] != null && !SignedInGamer.SignedInGamers[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One)].IsGuest)
            {
                _pData.name = SignedInGamer.SignedInGamers[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One)].Gamertag;
                NameAcquired = true;
            }
            // The load comes first so Update can compare the new score against the current lowest
            // entry.
            Load();
        }

        public void Save()
        {
            GameSaveRequested = true;
            // Without a connected device the selector is opened. The write itself happens in
            // Update once the selector completes.
            if (device == null || !device.IsConnected)
            {
                NewDeviceRequested = true;
                try
                {
                    result = Guide.BeginShowStorageDeviceSelector(null, null);
                }
                catch (GuideAlreadyVisibleException e)
                {
                    NewDeviceRequested = false;
                    RetryDeviceSelection = true;
                }
            }
        }

        public void Load()
        {
            // A pending save takes priority, and the load request is ignored rather than queued.
            if (!GameSaveRequested)
            {
                GameLoadRequested = true;
                if (device == null || !device.IsConnected)
                {
                    NewDeviceRequested = true;
                    try
                    {
                        result = Guide.BeginShowStorageDeviceSelector(null, null);
                    }
                    catch (GuideAlreadyVisibleException e)
                    {
                        NewDeviceRequested = false;
                        RetryDeviceSelection = true;
                    }
                }
            }
        }

        public void AcquireName()
        {
            NameRequested = true;
            try
            {
                string Default = _pData.name;
                string DisplayMessage = "You've earned a high score!\n\nPlease enter your name using any of the following characters:\n0-9, A-Z, a-z and !#$%&'()*+,-./:;<=>?@[]^_`{|}~";
                // GetNameCallback runs when the keyboard closes. If the Guide is already open, the
                // retry flag set below makes Update call this method again.
                result = Guide.BeginShowKeyboardInput(LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One), "Enter Your Name", DisplayMessage, Default, GetNameCallback, "Acquire gamers name");
            }
            catch (GuideAlreadyVisibleException e)
            {
                RetryNameAcquisition = true;
            }
        }

        void GetNameCallback(IAsyncResult result)
        {
            string name = Guide.EndShowKeyboardInput(result);
            // An empty or cancelled entry keeps the default name, but NameAcquired is set either
            // way so that Update continues.
            if (name != null && name.Length > 0)
            {
                _pData.name = CleanUpName(name);
            }
            NameAcquired = true;
        }

        public void Update()
        {
            //attempt to save data
            if (GameSaveRequested && result.IsCompleted)
            {
                // Nothing below runs until the asynchronous selector has completed.
                if (NewDeviceRequested)
                {
                    device = Guide.EndShowStorageDeviceSelector(result);
                    NewDeviceRequested = false;
                }

                // After a Guide clash the save is reissued, which reopens the selector;
                // GameSaveRequested stays set.
                if (RetryDeviceSelection)
                {
                    RetryDeviceSelection = false;
                    Save();
                }
                else
                {
                    if (device != null && device.IsConnected)
                    {
                        DoSaveGame(device);
                    }
                    // The request is cleared even when no device was chosen, so a cancelled
                    // selector leaves the table unsaved.
                    GameSaveRequested = false;
                }
            }

            // Check for any pending load game operation
            if (GameLoadRequested && !GameSaveRequested)
            {
                // A null result means no selector was ever shown, so the load can proceed at once.
                if (result == null || result.IsCompleted)
                {

                    // The file is read only right after a newly chosen device. When a connected
                    // device is already known, the in-memory table is used.
                    if (NewDeviceRequested)
                    {
                        device = Guide.EndShowStorageDeviceSelector(result);
                        NewDeviceRequested = false;

                        if (device != null && device.IsConnected)
                        {
                            // Perform the load game operation.
                            DoLoadGame(device);
                        }
                    }

                    if (RetryDeviceSelection)
                    {
                        RetryDeviceSelection = false;
                        Load();
                    }
                    else
                    {
                        GameLoadRequested = false;

                        //code to handle high score list
                        if (_topScores.Count > 0)
                        {
                            // Listeners receive the current table on every completed load that has
                            // entries.
                            OnLoad(_topScores);
                            if (_pData.score > 0)
                            {
                                // Only a score at least equal to the fifth entry enters the table.
                                // Against a lowest score of 500, a score of 499 is discarded and
                                // 500 goes on.
                                if (_topScores[4].score > _pData.score)
                                {
                                    //game is over boo you loose
                                    _pData.score = 0;
                                    return;
                                }
                                else
                                {
                                    if (NameAcquired)
                                    {
                                        NameAcquired = false;
                                        SortScores();
                                    }
                                    else
                                    {
                                        // No name is known yet, so keyboard entry starts, and the
                                        // name-handling branch below finishes the insert.
                                        AcquireName();
                                    }

                                }
                            }
                        }
                    }
                }
            }

            // Name acquisition handling
            if (NameRequested)
            {
                // After a Guide clash, keyboard entry is requested again on this frame.
                if (RetryNameAcquisition)
                {
                    RetryNameAcquisition = false;
                    AcquireName();
                }
                else
                {
                    // The callback has set NameAcquired, so the pending score is inserted now.
                    if (NameAcquired)
                    {
                        NameRequested = false;
                        NameAcquired = false;
                        SortScores();
                    }
                }
            }
        }

        private void SortScores()
        {
            // The new entry overwrites the lowest score, and the sort then lifts it to its place.
            _topScores[4] = _pData;

            // do bubble sort
            for (int i = 0; i < 5; i++)
            {
                // Each pass bubbles the highest remaining score from the end up to position i,
                // giving descending order. Equal scores are not swapped, so a new score that ties
                // an older one stays below it.
                for (int j = 4; j > i; j--)
                {
                    if (_topScores[j - 1].score < _topScores[j].score)
                    {
                        PlayerData buffer = _topScores[j - 1];
                        _topScores[j - 1] = _topScores[j];
                        _topScores[j] = buffer;
                    }
                }
            }
            //save the game, if the file already exists it does not need to create a new one
            Save();
            // Clearing the score marks the submission as handled for later Updates.
            _pData.score = 0;
        }

        /// <summary>
        /// Saves a game using the selected storage device.
        /// </summary>
        private bool DoSaveGame(StorageDevice device)
        {
            //name of the gamers XML
            string goonyScores = "GoonyScores.xml";
            // Tracks whether writing failed. The container is disposed either way before this
            // decides the return value.
            bool success = true;

            //bail out if null
            if (device == null) return false;
            if (!device.IsConnected) return false;

            // Open a storage container.
            StorageContainer container;
            try
            {
                // Saving and loading open the same container and file name, so what is written
                // here is what the next load reads.
                container = device.OpenContainer("GoonyStorage");
            }
            catch (InvalidOperationException e)
            {
                return false;
            }
            catch (NullReferenceException e)
            {
                return false;
            }

            // Combine the path with the filename
            goonyScores = Path.Combine(container.Path, goonyScores);

            // FileMode.Create truncates any existing file, so each save replaces the stored table
            // with the whole current list.
            try
            {
                // Open the file for writing, the using will close it even if there is an error
                using (FileStream fs = File.Open(goonyScores, FileMode.Create))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(List<PlayerData>));
                    serializer.Serialize(fs, _topScores);

                    // Save the changes
                    fs.Flush();
                }
            }
            catch (UnauthorizedAccessException e)
            {
                success = false;
            }
            catch (InvalidOperationException e)
            {
                success = false;
            }
            catch (IOException e)
            {
                success = false;
            }

            //close the storage container
            container.Dispose();
            if (!success) return false;
            return true;
        }

        /// <summary>
        /// Load saved game.
        /// </summary>
        private bool DoLoadGame(StorageDevice device)
        {
            //name of gamers scores xml
            String goonyScores = "GoonyScores.xml";
            bool success = true;

            //bail out if null
            if (device == null) return false;
            if (!device.IsConnected) return false;

            // Open a storage container.
            StorageContainer container;
            try
            {
                container = device.OpenContainer("GoonyStorage");
            }
            catch (InvalidOperationException e)
            {
                return false;
            }
            catch (NullReferenceException e)
            {
                return false;
            }

            // Combine the path with the filename
            goonyScores = Path.Combine(container.Path, goonyScores);

            // if there is not file to serialize (no one has ever played?)
            // close the connection and create the file

            if (!File.Exists(goonyScores))
            {
                // With no file yet, the default table is built in memory and a save of it is
                // requested.
                NewScores();
                container.Dispose();
                return true;
            }

            // Deserialising into a separate list means a failed read leaves the current table
            // untouched.
            List<PlayerData> __topScores = new List<PlayerData>();

            try
            {
                // Open the file for reading, the using will close it even if there is an error
                using (FileStream fs = File.Open(goonyScores, FileMode.Open))
                {
                    // Read the data from the file and convert it into an instance of our class
                    XmlSerializer serializer = new XmlSerializer(typeof(List<PlayerData>));
                    __topScores = (List<PlayerData>)serializer.Deserialize(fs);
                }
            }
            catch (UnauthorizedAccessException e)
            {
                success = false;
            }
            catch (InvalidOperationException e)
            {
                success = false;
                // A file that fails to deserialise is replaced by the default table. Because
                // success stays false, the default table is kept.
                NewScores();
            }
            catch (IOException e)
            {
                success = false;
            }

            // close the connection
            container.Dispose();

            if (success)
            {
                _topScores = __topScores;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps only the characters found in the allowed set, in their original order, then cuts
        /// the result to 20 characters. A 25-character input with two disallowed characters yields
        /// its first 20 kept characters; an input with no allowed characters returns an empty
        /// string.
        /// </summary>
        private string CleanUpName(string name)
        {
            string validChar = " !#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[]^_`abcdefghijklmnopqrstuvwxyz{|}~";
            string cleanName = string.Empty;

            for (int i = 0; i < name.Length; i++)
            {
                if (validChar.Contains(name.Substring(i, 1)))
                {
                    cleanName += name.Substring(i, 1);
                }
            }

            name = cleanName;
            if (name.Length > 20)
            {
                name = name.Substring(0, 20);
            }
            return name;
        }
    }
}
