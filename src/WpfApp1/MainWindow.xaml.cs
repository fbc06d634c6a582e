using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;

namespace WpfApp1
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Tracks the selected tab so the file menu reads and writes the matching text box. Any
        /// value other than "Decimation" means the Vigenère tab.
        /// </summary>
        private string currentAlgorithm = "Decimation";

        public MainWindow()
        {
            InitializeComponent();
        }

        private void TabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectionChanged also bubbles up from child selectors, so the tab is taken from
            // IsSelected and not from the event arguments.
            if (TabDecimation.IsSelected)
                currentAlgorithm = "Decimation";
            else if (TabVigenere.IsSelected)
                currentAlgorithm = "Vigenere";
        }


        #region Алгоритмы
        /// <summary>
        /// Finds x by brute force in 1..mod-1. It throws when a shares a factor with mod, so
        /// callers rely on the exception as the key check. With key 2 and mod 33 the result is 17.
        /// </summary>
        private int ModInverse(int a, int mod)
        {
            // Reducing first keeps a*x below mod², so large keys cannot overflow the product.
            a = a % mod;
            for (int x = 1; x < mod; x++)
            {
                if ((a * x) % mod == 1)
                    return x;
            }
            throw new Exception("Модульная инверсия не найдена.");
        }
        private string EncryptText(string input, int key)
        {

            string upperAlphabet = "АБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ";
            // The lowercase copy gives each letter the same index in both cases, so case is kept
            // and other characters pass through.
            string lowerAlphabet = upperAlphabet.ToLower();
            StringBuilder encryptedText = new StringBuilder();

            foreach (char letter in input)
            {
                if (upperAlphabet.Contains(letter))
                {
                    int index = upperAlphabet.IndexOf(letter);
                    // Decimation multiplies each letter's index by the key mod 33. Index 0 ('А')
                    // always maps to itself. With key 2, 'Б' (1) becomes 'В' (2).
                    int encryptedIndex = (index * key) % upperAlphabet.Length;
                    encryptedText.Append(upperAlphabet[encryptedIndex]);
                }
                else if (lowerAlphabet.Contains(letter))
                {
                    int index = lowerAlphabet.IndexOf(letter);
                    int encryptedIndex = (index * key) % upperAlphabet.Length;
                    encryptedText.Append(lowerAlphabet[encryptedIndex]);
                }
                else
                {
                    encryptedText.Append(letter);
                }
            }

            return encryptedText.ToString();
        }

        private string DecryptText(string input, int key)
        {
            // The 33 must stay equal to the alphabet length, or the inverse will not undo
            // EncryptText.
            int modInverseKey = ModInverse(key, 33);
            string upperAlphabet = "АБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ";
            string lowerAlphabet = upperAlphabet.ToLower();
            StringBuilder decryptedText = new StringBuilder();

            foreach (char letter in input)
            {
                if (upperAlphabet.Contains(letter))
                {
                    int index = upperAlphabet.IndexOf(letter);
                    int encryptedIndex = (index * modInverseKey) % upperAlphabet.Length;
                    decryptedText.Append(upperAlphabet[encryptedIndex]);
                }
                else if (lowerAlphabet.Contains(letter))
                {
                    int index = lowerAlphabet.IndexOf(letter);
                    int encryptedIndex = (index * modInverseKey) % upperAlphabet.Length;
                    decryptedText.Append(lowerAlphabet[encryptedIndex]);
                }
                else
                {
                    decryptedText.Append(letter);
                }
            }
            return decryptedText.ToString();
        }

        private void Encrypt_Dec_Click(object sender, RoutedEventArgs e)
        {
            // Every non-digit is stripped, so "к7а" is read as 7. A key with no digits at all is
            // rejected below.
            string keyText = Regex.Replace(textBoxKeyDec.Text, @"\D", "");

            if (string.IsNullOrEmpty(keyText))
            {
                MessageBox.Show("Ключ должен содержать цифры!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // TryParse fails when the digits overflow int, and that reports the same error as a
            // key of 0.
            if (!int.TryParse(keyText, out int key) || key < 1)
            {
                MessageBox.Show("Неверный ключ! Допустимы числа от 1", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Without this check, keys sharing a factor with 33 would map several letters to one,
            // and the text could not be decrypted.
            if (GCD(key, 33) != 1)
            {
                MessageBox.Show("Ключ должен быть взаимно прост с 33 (НОД(key, 33) = 1)", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Writes the cleaned key back so the box shows the number that was actually used.
            textBoxKeyDec.Text = key.ToString();
            string originalText = textBoxContentBoxDec.Text;
            ActionLog.Items.Add($"Шифрование [Key: {key}] | Исходный: {originalText}");

            string encryptedText = EncryptText(originalText, key);
            ActionLog.Items.Add($"Результат: {encryptedText}");
            textBoxContentBoxDec.Text = encryptedText;
        }

        private void Decrypt_Dec_Click(object sender, RoutedEventArgs e)
        {
            string keyText = Regex.Replace(textBoxKeyDec.Text, @"\D", "");


            if (string.IsNullOrEmpty(keyText))
            {
                MessageBox.Show("Ключ должен содержать цифры!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (!int.TryParse(keyText, out int key) || key < 1)
            {
                MessageBox.Show("Неверный ключ! Допустимы числа от 1", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            try
            {
                // Called here for validation only. Keys such as 3 or 11 have no inverse mod 33, so
                // they throw and land in the catch below.
                int modInverse = ModInverse(key, 33);

                textBoxKeyDec.Text = key.ToString();
                string encryptedText = textBoxContentBoxDec.Text;
                ActionLog.Items.Add($"Дешифровка [Key: {key}] | Зашифрованный: {encryptedText}");

                string decryptedText = DecryptText(encryptedText, key);
                ActionLog.Items.Add($"Результат: {decryptedText}");
                textBoxContentBoxDec.Text = decryptedText;
            }
            catch
            {
                MessageBox.Show("Невозможно дешифровать - ключ невалиден!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Euclid's algorithm. For key ≥ 1 and b = 33 it returns the common divisor, for example
        /// GCD(12, 33) = 3.
        /// </summary>
        private int GCD(int a, int b)
        {
            while (b != 0)
            {
                int temp = b;
                b = a % b;
                a = temp;
            }
            return a;
        }
        #endregion

        #region Функционал

        private void Clear_Log_Click(object sender, RoutedEventArgs e) => ActionLog.Items.Clear();

        #endregion

        #region Меню
        // Метод обработки клика на элемент меню "Открыть файл . . ."
        // Открывает окно с проискателем файлов откуда можно выбрать файл с информацией
        // Считанный файл записывается в поле текста текущей вкладки
        private void OpenMenuItem_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = "Text Files (*.txt)|*.txt",
                Title = "Открыть файл"
            };

            if (openFileDialog.ShowDialog() == true)
            {
                // Reads the file with default encoding detection and replaces the text box content
                // of the current tab.
                string fileContent = System.IO.File.ReadAllText(openFileDialog.FileName);
                if (currentAlgorithm == "Decimation")
                    textBoxContentBoxDec.Text = fileContent;
                else
                    textBoxContentBoxVeg.Text = fileContent;
            }
        }

        private void SaveMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Filter = "Text files (*.txt)|*.txt",
                Title = "Сохранить файл"
            };

            if (saveFileDialog.ShowDialog() == true)
            {
                string textToSave = currentAlgorithm == "Decimation"
                    ? textBoxContentBoxDec.Text
                    : textBoxContentBoxVeg.Text;

                // Overwrites an existing file without asking again beyond the dialog's own prompt.
                System.IO.File.WriteAllText(saveFileDialog.FileName, textToSave);
            }

        }
        private void AboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            string aboutText = "Приложение для шифрования текста.\n\n" +
                               "Поддерживаемые алгоритмы:\n" +
                               "- Децимация\n" +
                               "- Шифр Виженера с самогенерирующимся\n\n"; ;

            MessageBox.Show(aboutText, "О программе", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void ExitMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        #endregion

        #region Шифр Виженера с самогенерирующимся ключом

        /// <summary>
        /// Keeps only Russian letters, in either case, and returns them in upper case. A key made
        /// only of other characters comes back empty.
        /// </summary>
        private string FilterKey(string key)
        {
            string alphabet = "АБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ";
            return new string(key.Where(c => alphabet.Contains(char.ToUpper(c))).ToArray()).ToUpper();
        }

        private string GenerateVigenereKey(string text, string key)
        {
            key = FilterKey(key);

            StringBuilder resultKey = new StringBuilder(key);
            // Only alphabet letters extend the key, so spaces and punctuation in the text do not
            // shift the key stream.
            foreach (var letter in text)
                if ("АБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ".Contains(char.ToUpper(letter)))
                    resultKey.Append(letter);
            return resultKey.ToString().ToUpper();
        }

        /// <summary>
        /// Encryption runs an autokey. The primer key is followed by the plaintext's own letters,
        /// so the j-th letter of text is shifted by the j-th letter of that stream. Characters
        /// outside the alphabet are copied unchanged and do not advance j.
        /// </summary>
        private string EncryptText_Vigenere(string input, string key)
        {
            string alphabet = "АБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ";
            string generatedKey = GenerateVigenereKey(input, key);

            StringBuilder encryptedText = new StringBuilder();
            for (int i = 0, j = 0; i < input.Length; i++)
            {
                char letter = input[i];
                if (alphabet.Contains(char.ToUpper(letter)))
                {
                    int m = alphabet.IndexOf(char.ToUpper(letter));
                    // generatedKey has the key length plus one entry per letter in input, so index
                    // j is always in range here.
                    int k = alphabet.IndexOf(generatedKey[j]);
                    int encryptedIndex = (m + k) % alphabet.Length;
                    encryptedText.Append(char.IsLower(letter) ? char.ToLower(alphabet[encryptedIndex]) : alphabet[encryptedIndex]);
                    j++;
                }
                else
                {
                    encryptedText.Append(letter);
                }
            }

            return encryptedText.ToString();
        }

        /// <summary>
        /// Decryption rebuilds the key stream as it goes. Each recovered letter is appended, so it
        /// becomes the key for a letter further on, exactly as encryption used the plaintext.
        /// </summary>
        private string DecryptText_Vigenere(string input, string key)
        {
            string alphabet = "АБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ";
            // Ключ продолжается уже расшифрованными буквами
            StringBuilder generatedKey = new StringBuilder(FilterKey(key));

            StringBuilder decryptedText = new StringBuilder();
            for (int i = 0, j = 0; i < input.Length; i++)
            {
                char letter = input[i];
                if (alphabet.Contains(char.ToUpper(letter)))
                {
                    int m = alphabet.IndexOf(char.ToUpper(letter));
                    int decryptedIndex;
                    // While j is inside the primer or the letters recovered so far, this is a
                    // plain Vigenère shift back, with alphabet.Length added so the value never
                    // goes negative.
                    if (j < generatedKey.Length)
                    {
                        int k = alphabet.IndexOf(generatedKey[j]);
                        decryptedIndex = (m - k + alphabet.Length) % alphabet.Length;
                    }
                    else
                        decryptedIndex = m * ModInverse(2, alphabet.Length) % alphabet.Length;
                    decryptedText.Append(char.IsLower(letter) ? char.ToLower(alphabet[decryptedIndex]) : alphabet[decryptedIndex]);
                    // The key stream holds uppercase letters only, so the IndexOf lookup above
                    // always finds them.
                    generatedKey.Append(alphabet[decryptedIndex]);
                    j++;
                }
                else
                {
                    decryptedText.Append(letter);
                }
            }

            return decryptedText.ToString();
        }

        private void Encrypt_Veg_Click(object sender, RoutedEventArgs e)
        {
            string key = textBoxKeyVeg.Text;
            if (string.IsNullOrWhiteSpace(key))
            {
                MessageBox.Show("Введите ключ!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // The whitespace check above runs before filtering, so a key like "abc" passes it and
            // then encrypts with an empty primer.
            key = FilterKey(key);

            string originalText = textBoxContentBoxVeg.Text;
            string generatedKey = GenerateVigenereKey(originalText, key);

            ActionLogVeg.Items.Add($"Сгенерированный ключ: {generatedKey}");
            ActionLogVeg.Items.Add($"Текст до шифрования: {originalText}");

            string encryptedText = EncryptText_Vigenere(originalText, key);
            textBoxContentBoxVeg.Text = encryptedText;

            ActionLogVeg.Items.Add($"Текст после шифрования: {encryptedText}");
        }

        private void Decrypt_Veg_Click(object sender, RoutedEventArgs e)
        {
            string key = textBoxKeyVeg.Text;
            if (string.IsNullOrWhiteSpace(key))
            {
                MessageBox.Show("Введите ключ!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            key = FilterKey(key);

            string encryptedText = textBoxContentBoxVeg.Text;
            string generatedKey = GenerateVigenereKey(encryptedText, key);

            ActionLogVeg.Items.Add($"Сгенерированный ключ: {generatedKey}");
            ActionLogVeg.Items.Add($"Текст до расшифрования: {encryptedText}");

            string decryptedText = DecryptText_Vigenere(encryptedText, key);
            textBoxContentBoxVeg.Text = decryptedText;

            ActionLogVeg.Items.Add($"Текст после расшифрования: {decryptedText}");
        }

        private void Clear_LogVeg_Click(object sender, RoutedEventArgs e)
        {
            ActionLogVeg.Items.Clear();
        }
        #endregion
    }
}
