/*
 * Provides a window with two tabs that encrypt and decrypt the text of the active tab: one uses a
 * numeric-key decimation cipher, the other a Vigenère cipher with a self-generating key. Each
 * button handler reads its key box and validates or filters the key. It then runs the matching
 * helper on that tab's text box, writes the result back into the same box and records the input
 * and output in that tab's log. The menu handlers read the currentAlgorithm field, which tab
 * changes set, to decide which tab's text box a file is loaded into or saved from.
 */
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
        /// Holds "Decimation" until a tab change sets it; the open and save handlers send any other
        /// value to the Vigenère text box.
        /// </summary>
        private string currentAlgorithm = "Decimation";

        public MainWindow()
        {
            InitializeComponent();
        }

        private void TabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // When neither tab reports itself selected, the field keeps its previous value.
            if (TabDecimation.IsSelected)
                currentAlgorithm = "Decimation";
            else if (TabVigenere.IsSelected)
                currentAlgorithm = "Vigenere";
        }


        #region Алгоритмы

        private void Encrypt_Dec_Click(object sender, RoutedEventArgs e)
        {
            // Stripping every non-digit turns input such as "k=1a3" into "13"; a box with no
            // digits yields an empty string, which the next check rejects.
            string keyText = Regex.Replace(textBoxKeyDec.Text, @"\D", "");

            if (string.IsNullOrEmpty(keyText))
            {
                MessageBox.Show("Ключ должен содержать цифры!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // TryParse fails for a digit run too large for int, such as "99999999999", and key < 1
            // rejects "0" or "000".
            if (!int.TryParse(keyText, out int key) || key < 1)
            {
                MessageBox.Show("Неверный ключ! Допустимы числа от 1", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // 33 is 3 × 11, so keys such as 6 or 22 are refused while 5 or 7 pass.
            if (GCD(key, 33) != 1)
            {
                MessageBox.Show("Ключ должен быть взаимно прост с 33 (НОД(key, 33) = 1)", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Writing the parsed value back normalises the box, so "k=007" becomes "7" and the log
            // shows the key actually used.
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

            // Key validity here rests on this block: any exception from ModInverse(key, 33) or
            // from the decryption is caught, an error dialog is shown and the text box keeps its
            // contents.
            try
            {
                // The return value is discarded; the call serves only as a check before any state
                // changes.
                ModInverse(key, 33);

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
        #endregion

        #region Функционал

        /// <summary>
        /// Clears only the decimation log; the Vigenère tab has its own log and clear handler.
        /// </summary>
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
            // Shutdown ends the whole application, not just this window.
            Application.Current.Shutdown();
        }

        #endregion

        #region Шифр Виженера с самогенерирующимся ключом

        private void Encrypt_Veg_Click(object sender, RoutedEventArgs e)
        {
            string key = textBoxKeyVeg.Text;
            // The blank check runs on the raw text before FilterKey, so the filtered key is what
            // the key stream and the cipher receive.
            if (string.IsNullOrWhiteSpace(key))
            {
                MessageBox.Show("Введите ключ!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            key = FilterKey(key);

            string originalText = textBoxContentBoxVeg.Text;
            // The generated stream is only written to the log; EncryptText_Vigenere is given the
            // filtered primer key and the plain text.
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
            // Decryption must run before GenerateVigenereKey, because that call takes the
            // recovered text as its input.
            string decryptedText = DecryptText_Vigenere(encryptedText, key);
            // The key stream is the primer followed by the recovered plaintext, as in encryption.
            string generatedKey = GenerateVigenereKey(decryptedText, key);

            ActionLogVeg.Items.Add($"Сгенерированный ключ: {generatedKey}");
            ActionLogVeg.Items.Add($"Текст до расшифрования: {encryptedText}");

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
